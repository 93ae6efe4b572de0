// Placeholder, filled by its owner.
public static class PoolViews
{
    public static void Register()
    {
    }
}
