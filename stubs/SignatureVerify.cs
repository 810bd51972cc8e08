// Stand-in for the Android package signature check: there is no signed package here, so it always refuses.
public static class SignatureVerify
{
    public static bool IsCorrect()
    {
        return false;
    }
}
