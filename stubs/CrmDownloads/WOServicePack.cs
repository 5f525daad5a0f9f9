// Stand-in for the service pack that the CRM download server hands out: applying it
// only notes the time in WOServicePack.log in its working folder.
using System;
using System.IO;

public static class WOServicePack
{
    public static void Main()
    {
        File.AppendAllText("WOServicePack.log", DateTime.Now.ToString("s") + " service pack applied" + Environment.NewLine);
    }
}
