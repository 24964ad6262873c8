// Stand-in for the Android phone: starts the app on the data folder given as the argument, then
// reads the commands of ../shared/ANDROID.md from standard input and prints the screen after each.
using System;

using AndroidExpireMeNotApp;
using AndroidHost;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: AndroidDevice DATA_FOLDER");
    return 2;
}

var device = new Device(args[0], typeof(MainActivity).Assembly);
Console.Write(device.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    Console.Write(device.Run(line));
}
return 0;
