using UnityEngine;

namespace Follower
{
    // Marks where gift boxes may appear in a map, like PlayerSpawnpoint and FollowerSpawnpoint;
    // the areas the game uses are LevelController.chestsSpawnerPosition, and InitializeLevel hides these markers.
    public class ChestSpawnpoint : MonoBehaviour
    {
    }
}
