// Stand-in for Xamarin.Essentials' Preferences, whose served build throws off the phone. The
// values are kept in a text file `preferences` beside the program, one `key=value` a line, so
// that they outlive a restart as they do on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials;

public static class Preferences
{
    private static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "preferences");

    private static Dictionary<string, string> values;

    public static string Get(string key, string defaultValue)
    {
        return Values.TryGetValue(key, out string value) ? value : defaultValue;
    }

    public static void Set(string key, string value)
    {
        Values[key] = value;
        File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
    }

    private static Dictionary<string, string> Values
    {
        get
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0)
                        {
                            values[line.Substring(0, split)] = line.Substring(split + 1);
                        }
                    }
                }
            }
            return values;
        }
    }
}
