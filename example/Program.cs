// The start: see README. Filled in by the example scenes.
public static class Program
{
    public static void Main() { }
}
