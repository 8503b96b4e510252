// The engine's part, the start: opens the game and reads the player's commands, one a line, from
// standard input until quit or the end of the input.
Host.Start();
string line;
while ((line = System.Console.ReadLine()) != null && Host.Execute(line))
{
}
