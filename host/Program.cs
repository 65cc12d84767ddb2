// The start: builds the scene, then reads one command a line until the input ends or `quit`.
using System;

Console.OutputEncoding = System.Text.Encoding.UTF8;
Scene.Build();
string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
