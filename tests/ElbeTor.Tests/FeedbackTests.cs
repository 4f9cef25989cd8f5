using System;
using System.Collections.Generic;
using ElbeTor.AllaRo;
using ElbeTor.DMFeedback.API;
using ElbeTor.DMFeedback.Data;
using ElbeTor.DMFeedback.UI.Localization;
using Newtonsoft.Json;
using Xunit;

namespace ElbeTor.Tests
{
    public class FeedbackTests
    {
        [Fact]
        public void EveryFrameworkJobStopsAtTheClientsHiddenKeyBeforeTheNetwork()
        {
            // The constructor needs a bundle id before it gets as far as the hidden key.
            AllaRoSettings.ApplicationBundleId = "com.example.elbetor.tests";
            var stop = Assert.Throws<NotSupportedException>(() => new FeedbackFramework());
            // 14678 is the StringPool index from the exception message; moving the key to another
            // index fails this test.
            Assert.Contains("14678", stop.Message);
        }

        [Fact]
        public void TextsStopAtTheHiddenResourceNameBeforeTheLanguageFile()
        {
            var stop = Assert.Throws<NotSupportedException>(() => Texts.LoadLocalization());
            Assert.Contains("18459", stop.Message);
        }

        [Fact]
        public void TheSavedFormsHashCoversEveryStoredValueButItselfAndSurvivesTheStore()
        {
            var form = new FeedbackFormData { UserName = "Ann", UserEmail = "ann@example.com", Description = "text", AttachedFiles = new List<string>() };
            foreach (var property in typeof(FeedbackFormData).GetProperties())
            {
                if (!property.IsDefined(typeof(JsonPropertyAttribute), false))
                {
                    continue;
                }
                string before = form.ToString();
                var type = property.PropertyType;
                // Only string, int, bool and string-list properties are handled; a property of any
                // other type makes SetValue throw ArgumentException.
                property.SetValue(form, type == typeof(string) ? "changed" : type == typeof(int) ? 7 : type == typeof(bool) ? (object)true : new List<string> { "log.txt" }, null);
                // Every stored property but Hash must change ToString, and Hash must not.
                Assert.True((property.Name == "Hash") == (before == form.ToString()), property.Name);
            }
            var restored = JsonConvert.DeserializeObject<FeedbackFormData>(JsonConvert.SerializeObject(form));
            Assert.Equal(form.ToString(), restored.ToString());
            Assert.Equal(form.Hash, restored.Hash);
        }
    }
}
