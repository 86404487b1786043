// Plays the game on the engine stand-in: one command a line on standard input, a status line after each.
using System;
using UnityEngine;

var game = new Game();
Console.WriteLine(game.Status());
string command;
while (!Application.quitRequested && (command = Console.ReadLine()) != null)
{
    game.Run(command);
    Console.WriteLine(game.Status());
}
