// The start: builds the scene, then reads one command a line (a GameManager button's field name,
// "enemy N" or "skin N" for a shop element, "wait S") and prints what is on screen after each.
using System;

Scene scene = Scene.Build();
Console.WriteLine(scene.Describe());
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length > 0)
    {
        Console.WriteLine("> " + line.Trim());
        Console.WriteLine(scene.Command(line.Trim()));
        Console.WriteLine(scene.Describe());
    }
}
