/*
 * Declares one parameterless operation, Close, for shutting the application down.
 */
namespace PrideNor
{
    public interface ICloseApplication
    {
        void Close();
    }
}
