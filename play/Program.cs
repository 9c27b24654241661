// The start: builds the room, prints what the player sees and hears, and takes one command a line.
using System;
using UnityEngine;

Engine.Reported += Console.WriteLine;
Room room = Room.Build();
Console.WriteLine(Room.Help);
Engine.Frame();
string line;
while (!Engine.Quit && (line = Console.ReadLine()) != null)
{
    if (!room.Command(line)) Console.WriteLine(Room.Help);
}
