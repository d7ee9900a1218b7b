/*
 * Drives example scenes through the Play harness with script commands (open a scene, wait, dump
 * the screen, press a button). The tests then look in the harness log for GUI text and for the
 * harness's own error lines.
 */
using Xunit;

namespace Follower.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void LocalizationButtonShowsTheLanguageAndSwitchesToTheNext()
        {
            using (var play = new Play(start: false))
            {
                // After one press the button's label changes from ENGLISH to FRANÇAIS. The second
                // "press ENGLISH" therefore finds no such button, and the harness logs that line
                // rather than throwing.
                play.Run("open Example", "wait 0.1", "screen", "press ENGLISH", "wait 0.1", "screen", "press ENGLISH");
                var log = play.Log.ToString();
                Assert.Contains("(GUI) [ENGLISH]", log);
                Assert.Contains("(GUI) [FRANÇAIS]", log);
                Assert.Contains("! no active button named or labelled 'ENGLISH'", log);
            }
        }

        [Fact]
        public void FpsDisplayShowsMillisecondsAndFrames()
        {
            using (var play = new Play(start: false))
            {
                play.Run("open FPSDisplay", "wait 1", "screen");
                // The expected text is what the display shows after one waited second at a steady
                // 60 frames per second.
                Assert.Contains("(GUI) 16.6 ms (60 fps)", play.Log.ToString());
            }
        }

        [Fact]
        public void FacebookPayAnswersUnpaidAndAsksForAProduct()
        {
            using (var play = new Play(start: false))
            {
                // The first call goes out with no product typed, and the second after typing
                // "gems". Both fail, each with its own error message.
                play.Run("open Pay", "press Call Pay", "type gems", "press Call Pay");
                var log = play.Log.ToString();
                Assert.Contains("Facebook result: error: The product is missing", log);
                Assert.Contains("Facebook result: error: Payment declined", log);
            }
        }
    }
}
