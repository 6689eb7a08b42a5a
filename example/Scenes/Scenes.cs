// Every scene of the game under the name its code loads it by.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public static void Register()
        {
            Host.SetScreen(1024, 600, 160f);
            Host.RegisterScene("Boot", Boot.Build);
            Host.RegisterScene("MainMenu", Menus.MainMenu);
            Host.RegisterScene("LoadingScreen", Menus.LoadingScreen);
            // The loading scenes pass Menus.Loading the name of the scene to load next;
            // "TheCityGolfLane1" is the first level the loop below registers.
            Host.RegisterScene("LoadingTheCity", () => Menus.Loading("TheCityGolfLane1"));
            Host.RegisterScene("LoadingMainMenu", () => Menus.Loading("MainMenu"));
            for (int level = 1; level <= 3; level++)
            {
                // A for loop keeps one variable across passes, so without this copy all three
                // lambdas would read its final value 4 and build Golf(4).
                int l = level;
                Host.RegisterScene("TheCityGolfLane" + l, () => Levels.Golf(l));
            }
            Host.RegisterScene(Levels.DartsLane, Levels.Darts);
            foreach (int index in City.Indices())
            {
                Host.RegisterScene("Chunk" + index, () => City.Chunk(index));
            }
        }
    }
}
