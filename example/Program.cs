// Does Android's part of starting the app: creates MainActivity and starts it, with no saved
// state, on the stand-in device, whose touches are the lines typed on standard input.
using System;
using Android;

var device = new AndroidDevice(Console.Out);
device.Start(new JALDERO.Droid.MainActivity());
string line;
while (!device.Ended && (line = Console.ReadLine()) != null)
{
    var error = device.Touch(line);
    if (error != null)
        Console.WriteLine(error);
}
