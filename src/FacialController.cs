using UnityEngine;

/// <summary>
/// Holds the player's facial energy, which starts full and drains with game time, so not while the
/// game is frozen.
/// </summary>
public class FacialController : MonoSingleton<FacialController>
{
    [SerializeField] private float maxEnergy = 200f;
    [SerializeField] private float drainPerSecond = 5f;

    private float energy;

    protected override void OnAwake()
    {
        energy = maxEnergy;
    }

    void Update()
    {
        energy = Mathf.Max(0f, energy - drainPerSecond * Time.deltaTime);
    }

    public int GetCurrentEnergy()
    {
        return Mathf.FloorToInt(energy);
    }
}
