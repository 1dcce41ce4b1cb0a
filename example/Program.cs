// The start: plays Unity's part for the game's scripts. The first argument is the app identifier.
Host.Start(args.Length > 0 ? args[0] : "");
string line;
while ((line = System.Console.ReadLine()) != null && Host.Command(line))
{
}
if (line == null)
{
    Host.Command("quit");
}
