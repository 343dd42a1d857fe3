/*
 * Declares one operation, Shareapp, that takes no input and returns a string.
 */
namespace PrideNor
{
    public interface IShare
    {
        string Shareapp();
    }
}
