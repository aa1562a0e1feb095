// Stand-in for the FirstGearGames SmoothCameraShaker package: the shake that ScreenEffectManager asks
// for is printed; rendering is not rebuilt. Written from the game's calls; not the package's code.
namespace FirstGearGames.SmoothCameraShaker
{
    public class ShakeData : UnityEngine.ScriptableObject
    {
    }

    public static class CameraShakerHandler
    {
        public static void Shake(ShakeData data) => UnityEngine.Debug.Log($"[CameraShake] shake {data}");
    }
}
