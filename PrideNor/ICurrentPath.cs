/*
 * Declares one operation, GetPath, that returns a path as a string.
 */
namespace PrideNor
{
    public interface ICurrentPath
    {
        string GetPath();
    }
}
