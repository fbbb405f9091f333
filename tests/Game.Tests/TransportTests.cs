/*
 * Checks the client's word filter, loaded from the bundled badwords text resource, and
 * RC2Connection framing. A message encrypted into one frame must come back whole, even when the
 * frame arrives in pieces.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CALTAVIA;
using MMOFramework.TcpConnection;
using Xunit;

namespace Game.Tests
{
    public class TransportTests
    {
        [Fact]
        public void BadWordFilterReplacesListedWordsAndKeepsCleanText()
        {
            var filter = new BadWordFilter { Replacement = "###" };
            foreach (var word in UnityEngine.Resources.Load<UnityEngine.TextAsset>("badwords").text.Split('\n'))
            {
                // Splitting on '\n' leaves empty strings, for example after a trailing newline,
                // and they are skipped so no empty word enters the filter.
                if (word.Length > 0) filter.Add(word);
            }

            // Listed words are replaced whole by Replacement, and text without listed words passes
            // through unchanged.
            Assert.Equal("you ###, ### boss!", filter.Filter("you Idiot, stupidest boss!"));
            Assert.Equal("a clean sentence.", filter.Filter("a clean sentence."));
            // After "*head" is added, "sorehead" must be replaced as a whole word, so the leading
            // asterisk stands for any prefix.
            filter.Add("*head");
            Assert.Equal("### and ###", filter.Filter("stupidity and sorehead"));
        }

        [Fact]
        public void Rc2FrameRoundTripsWholeAndSplitOverReads()
        {
            // Both connections use the same provider, so they share its RC2 key and IV; Single
            // checks that one message becomes exactly one frame.
            var provider = new RC2CryptoServiceProvider();
            var sender = new RC2Connection(provider);
            var receiver = new RC2Connection(provider);
            var text = "{\"action\":\"ping\",\"Params\":{\"clientTime\":1700000000000}}";
            var frame = sender.SendBytes(Encoding.UTF8.GetBytes(text)).Single();

            Assert.Equal(text, Encoding.UTF8.GetString(receiver.ReceiveBytes(frame).Single()));

            // split inside the length header, then inside the body
            var parts = new[] { frame.Take(2).ToArray(), frame.Skip(2).Take(30).ToArray(), frame.Skip(32).ToArray() };
            // ToList inside the lambda runs each ReceiveBytes call in turn, so the first two
            // chunks must yield nothing while buffered and the last must complete exactly one
            // message.
            var received = parts.SelectMany(p => receiver.ReceiveBytes(p).ToList()).ToList();
            Assert.Equal(text, Encoding.UTF8.GetString(received.Single()));
        }
    }
}
