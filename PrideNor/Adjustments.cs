/*
 * Holds four app settings as a serializable object whose public properties can all be read and
 * set.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;

namespace PrideNor
{
    [Serializable]
    public class Adjustments
    {
        public bool AutoPlay { get; set; }
        public bool CloseApp { get; set; }
        public DateTime TimeCloseApp { get; set; }
        public bool PushMessages { get; set; }

    }
}
