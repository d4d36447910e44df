// The phone's start: the main thread is the UI thread and runs its queue; input lines come from standard
// input and each one prints the screen after it. At the end of input the app is paused, destroyed and left.
using System;
using System.Threading;
using Android.App;

namespace Phone
{
    public static class Program
    {
        public static void Main()
        {
            PhoneHost phone = new PhoneHost();
            Thread input = new Thread(() =>
            {
                Console.Write(phone.Start());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Console.Write(phone.Command(line));
                }
                phone.Stop();
                Environment.Exit(0);
            });
            input.Start();
            UiThread.Loop();
        }
    }
}
