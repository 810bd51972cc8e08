/// <summary>
/// Plain class with only an empty public constructor; it holds no state.
/// </summary>
public class ExceptionTest
{
    public ExceptionTest()
    {

    }
}
