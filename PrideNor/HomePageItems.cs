/*
 * Holds shared player state (song, artist, artwork, stream source, volume, button and status
 * flags) in static properties, so every page reads and writes one single copy.
 */
namespace PrideNor
{
    public class HomePageItems
    {
        public static string ArtistName { get; set; }
        public static string SongName { get; set; }
        public static string ImageSource { get; set; }
        public static string SongSource { get; set; }
        public static double Volume { get; set; }
        public static bool PlayBtn { get; set; }
        public static bool StopBtn { get; set; }
        public static string PlayerStatus { get; set; }
    }
}
