/*
 * Boots the stub engine and loads the Tools scene when the first argument is "tools", or Loader
 * otherwise. It then runs each input line as a host command until one returns false.
 */
using System;
using UnityStub;

Engine.Reset();
if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROMO_SERVER_URL")))
{
    Engine.InternetReachability = UnityEngine.NetworkReachability.NotReachable;
}
Scenes.RegisterAll();
Engine.LoadScene(args.Length > 0 && args[0] == "tools" ? "Tools" : "Loader");
Engine.Settle();
var host = new Host(Console.Out);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    if (!host.Execute(line))
    {
        break;
    }
}
// Input ran out rather than a command stopping the loop, so quit is still sent.
if (line == null)
{
    host.Execute("quit");
}
