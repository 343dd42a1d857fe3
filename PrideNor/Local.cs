/*
 * Persists the user's Adjustments settings as JSON in a file named Adjustment.binary, inside a
 * directory supplied by the platform's ICurrentPath service. GetAdjustment creates the file with
 * defaults when it is absent, and rewrites it with defaults when its contents fail to deserialize.
 * Callers therefore get defaults rather than an exception for a missing or malformed file.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using Xamarin.Forms;

namespace PrideNor
{
    public class Local
    {
        public Adjustments GetAdjustment()
        {
            string fileName = Path.Combine(DependencyService.Get<ICurrentPath>().GetPath(), "Adjustment.binary");

            if (!File.Exists(fileName))
            {
                // Defaults: every option off, and the close time set one year from now.
                CreateFile(fileName, new Adjustments { AutoPlay = false, CloseApp = false, TimeCloseApp = DateTime.Now.AddDays(365), PushMessages = false });
            }

            Adjustments settings;
            try
            {
                // Only JsonException is caught here; file I/O errors propagate to the caller.
                settings = JsonConvert.DeserializeObject<Adjustments>(File.ReadAllText(fileName));
            }
            catch (JsonException)
            {
                settings = new Adjustments { AutoPlay = false, CloseApp = false, TimeCloseApp = DateTime.Now.AddDays(365), PushMessages = false };
                CreateFile(fileName, settings);
            }

            return settings;
        }

        /// <summary>
        /// Overwrites the whole file, using the same path that GetAdjustment reads.
        /// </summary>
        public void SaveAdjustment(Adjustments value)
        {

            string fileName = Path.Combine(DependencyService.Get<ICurrentPath>().GetPath(), "Adjustment.binary");

            File.WriteAllText(fileName, JsonConvert.SerializeObject(value));
        }

        public void CreateFile(string fileName, object value)
        {
            File.WriteAllText(fileName, JsonConvert.SerializeObject(value));
        }
    }
}
