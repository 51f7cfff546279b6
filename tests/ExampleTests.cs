/*
 * Runs the example program's Main against a LocalServer that answers 200 to everything, with the
 * console redirected into a StringWriter. It then checks the exit code, a set of expected output
 * lines, and that exactly two requests reached the server.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        [Fact]
        public async Task TheStartDoesTheHostsPartAndOnePassThroughTheFlows()
        {
            using var server = new LocalServer(_ => (200, ""));
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, await Example.Program.Main(new[] { server.Url + "report" }));
            }
            finally
            {
                // Restoring the console in finally means a throwing Main cannot leave later tests
                // writing into this StringWriter.
                Console.SetOut(console);
            }
            foreach (var line in new[] { "Scene customized: 1 element(s)", "Signed in: learner-1, session valid: True", "logged in False",
                         "Diagnostics deep link: Thank you, your report was sent.", "Standalone reporter: report sent", "scene Game", "quit: scene ScLoginAccess" })
                Assert.Contains(line, output.ToString());
            Assert.Equal(2, server.Requests.Count);
        }
    }
}
