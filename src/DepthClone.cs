// SKELETON: replaced by the issue-5 work.
public static class DepthClone
{
    public static void Clone<T>(ref T obj) { throw new System.NotImplementedException(); }
}
