// Stand-in of the Silverlight browser plug-in: starts the page, then reads one action a line from
// standard input until it ends.
using System;
using Host;

Plugin plugin = new Plugin(Console.Out);
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    plugin.Do(line);
}
