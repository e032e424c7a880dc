/*
 * Starts the host, then executes console lines until quit is requested or input ends, printing
 * only non-empty replies.
 */
using System;
using UnityEngine;

HostApp.Start();
Console.WriteLine("MainScene ready. Commands: call, set, mouse, key, touch, wait, show, list, quit");
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    string output = HostApp.Execute(line);
    if (output.Length > 0) Console.WriteLine(output);
}
