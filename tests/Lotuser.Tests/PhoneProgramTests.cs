/*
 * Runs the phone program as a separate dotnet process and talks to it through redirected standard
 * input and output. Each command is one line written in, and each reply is a screen of lines that
 * ends at a blank line. Standard error is read in the background and thrown away, so the child
 * cannot stall on a full error pipe. Closing standard input ends the program with code 0, while
 * confirming exit from the menu ends it with a nonzero code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Lotuser.Tests
{
    /// <summary>
    /// The phone program as a user starts it, in a process of its own.
    /// </summary>
    public class PhoneProgramTests
    {
        static Process StartPhone()
        {
            // Phone.dll must sit next to the test assembly, and it runs with that folder as its
            // working directory.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Phone.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            Process phone = Process.Start(start);
            // An empty handler with BeginErrorReadLine keeps draining the error stream without
            // keeping any of it.
            phone.ErrorDataReceived += (sender, e) => { };
            phone.BeginErrorReadLine();
            return phone;
        }

        /// <summary>
        /// Reads one printed screen, up to the blank line that ends it.
        /// </summary>
        static string ReadScreen(Process phone)
        {
            StringBuilder screen = new StringBuilder();
            string line;
            // ReadLine gives null at end of stream, so the loop also stops if the process exits;
            // each kept line gets '\n', giving the exact text compared below.
            while (!string.IsNullOrEmpty(line = phone.StandardOutput.ReadLine()))
            {
                screen.Append(line).Append('\n');
            }
            return screen.ToString();
        }

        static string Send(Process phone, string line)
        {
            phone.StandardInput.WriteLine(line);
            // The flush makes the line reach the child before the reply is awaited.
            phone.StandardInput.Flush();
            return ReadScreen(phone);
        }

        [Fact]
        public void StartShowsTheMainMenu()
        {
            using (Process phone = StartPhone())
            {
                string screen = ReadScreen(phone);
                Assert.Equal("== start ==\ngridMenuPage\n  btnPlayGame: Play Game\n  btnEarnCoin: Earn Coin\n  btnPlayerScore: Player Score\n" +
                             "  btnShop: Shop\n  btnHelp: Help\n  btnRating: Rating\n", screen);
                // Closing input ends the program normally, with code 0.
                phone.StandardInput.Close();
                Assert.True(phone.WaitForExit(30000));
                Assert.Equal(0, phone.ExitCode);
            }
        }

        [Fact]
        public void BackOnTheMenuAsksToExitAndOkEndsTheApp()
        {
            using (Process phone = StartPhone())
            {
                ReadScreen(phone);
                string screen = Send(phone, "back");
                Assert.Contains("txtPopupBody: Do you want exit game?", screen);
                // The exit popup disables the menu buttons beneath it.
                Assert.Contains("btnPlayGame: Play Game [disabled]", screen);
                Assert.DoesNotContain("gridPopup", Send(phone, "tap btnPopupCancel"));
                Send(phone, "back");
                // Another back reopens the popup and a further back closes it, as the checks that
                // follow show.
                screen = Send(phone, "back");
                Assert.DoesNotContain("gridPopup", screen);
                Assert.Contains("btnPlayGame: Play Game\n", screen);
                Send(phone, "back");
                // After OK there is no screen to read, so the line is written directly and only
                // the exit is awaited.
                phone.StandardInput.WriteLine("tap btnPopupOk");
                phone.StandardInput.Flush();
                Assert.True(phone.WaitForExit(30000));
                Assert.NotEqual(0, phone.ExitCode);
            }
        }
    }
}
