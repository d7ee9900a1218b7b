/*
 * Checks two framework pieces inside a Play harness. SecurePrefs is a typed store kept in
 * PlayerPrefs, and its test writes values, resets the engine loop and reads them back. RemoteVars
 * supplies remote settings, and its test finds every literal RemoteVars.Get call in the src folder
 * and asks for each one. Root locates the solution folder from which src is read.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Five;
using UnityEngine;
using Xunit;

namespace Follower.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void SecurePrefsKeepTypedValuesHiddenAcrossARestart()
        {
            using (var play = new Play(start: false))
            {
                // Keys never written read as 0, the empty string and false.
                Assert.Equal(0, SecurePrefs.GetInt("coins_int"));
                Assert.Equal("", SecurePrefs.GetString("name"));
                Assert.False(SecurePrefs.GetBool("flag"));
                Assert.Equal(1, SecurePrefs.AddInt("plays", 1));
                Assert.Equal(2, SecurePrefs.AddInt("plays", 1));
                Assert.Equal(150L, SecurePrefs.AddLong("coins", 150));
                SecurePrefs.SetString("player_name", "Bob");
                SecurePrefs.SetBool("flag", true);
                SecurePrefs.SetFloat("rate", 0.5f);
                // The raw PlayerPrefs entry under the same key must not hold the plain text.
                // Reading the int key "plays" as a float gives 0, not 2.
                Assert.DoesNotContain("Bob", PlayerPrefs.GetString("player_name"));
                Assert.Equal(0f, SecurePrefs.GetFloat("plays"));
                // Reset restarts the engine loop, so every value checked afterwards has to come
                // back from storage.
                EngineLoop.Reset();
                Assert.Equal(2, SecurePrefs.GetInt("plays"));
                Assert.Equal(150L, SecurePrefs.GetLong("coins"));
                Assert.Equal("Bob", SecurePrefs.GetString("player_name"));
                Assert.True(SecurePrefs.GetBool("flag") && SecurePrefs.HasKey("flag"));
                Assert.Equal(0.5f, SecurePrefs.GetFloat("rate"));
            }
        }

        [Fact]
        public void RemoteVarsHoldEveryKeyTheCodeReads()
        {
            using (var play = new Play(start: false))
            {
                var src = Path.Combine(Root(), "src");
                // The regex only matches calls with a bare type name and two string literals, of
                // the form RemoteVars.Get<T>("group", "key"). Repeated calls are merged by
                // Distinct.
                var calls = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
                    .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"RemoteVars\.Get<(\w+)>\(""(\w+)"",\s*""(\w+)""\)").Cast<Match>())
                    .Select(m => new { type = m.Groups[1].Value, group = m.Groups[2].Value, key = m.Groups[3].Value }).Distinct().ToList();
                // Requiring more than 15 matches keeps the loop from passing trivially if the
                // pattern matched nothing.
                Assert.True(calls.Count > 15);
                foreach (var c in calls)
                {
                    // Types other than int, float and long are read as string. A null or empty
                    // result fails the test, with "group/key" as the message.
                    object value = c.type == "int" ? RemoteVars.Get<int>(c.group, c.key)
                        : c.type == "float" ? RemoteVars.Get<float>(c.group, c.key)
                        : c.type == "long" ? (object)RemoteVars.Get<long>(c.group, c.key)
                        : RemoteVars.Get<string>(c.group, c.key);
                    Assert.True(value != null && !(value is string s && s.Length == 0), c.group + "/" + c.key);
                }
                // level_up_data must be a comma-separated list of numbers that are all greater
                // than zero.
                Assert.All(RemoteVars.Get<string>("player_experience", "level_up_data").Split(','), v => Assert.True(long.Parse(v) > 0));
                Assert.DoesNotContain("RemoteVars: no value", play.Log.ToString());
            }
        }

        internal static string Root()
        {
            // Walks up from the test binary's folder until a folder holding Follower.sln is found.
            // If none exists, dir eventually becomes null and the loop throws.
            var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Follower.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
