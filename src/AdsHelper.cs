/// <summary>
/// Counts cube plays and sets shouldShowFullscreen on plays 1, 4, 7 and so on; nothing here clears
/// it.
/// </summary>
public static class AdsHelper {
    public static bool shouldShowFullscreen = false;

    private static int _cubePlayCount = 0;

    static AdsHelper() {
    }

    public static void AddPlayCubeCount() {
        _cubePlayCount++;
        if (_cubePlayCount % 3 == 1) {
            shouldShowFullscreen = true;
        }
    }
}
