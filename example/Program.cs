// The host's part only: starts the app's launcher activity on the stand-in phone, then runs the phone's console
// commands from standard input, one a line, printing the screen after each.
using System;
using Phone;

string data = null, locale = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
	if (args[i] == "--data") data = args[i + 1];
	else if (args[i] == "--locale") locale = args[i + 1];
}
if (data == null)
{
	Console.Error.WriteLine("usage: example --data DIR [--locale LOCALE]");
	return 2;
}
Console.Write(Screen.Launch(typeof(AndroidVersion.DokiActivity).Assembly, data, locale));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
	try
	{
		Console.Write(Screen.Run(line));
	}
	catch (Exception e)
	{
		Console.WriteLine("! " + (e.InnerException ?? e).Message);
	}
}
return 0;
