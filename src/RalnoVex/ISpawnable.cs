namespace RalnoVex
{
    /// <summary>
    /// Marks a pooled object that AssetPrefabManager can spawn and despawn (SpawnablePrefab).
    /// Nothing calls through it.
    /// </summary>
    public interface ISpawnable
    {
    }
}
