/*
 * Static screen-sizing helpers: a safe-margin lookup for three exact pixel resolutions, and two
 * proportional conversions between device pixels and game units. The component's Start and Update
 * do nothing.
 */
namespace Helper.VariousDisplay
{
    using UnityEngine;

    public class ComplexScreen : MonoBehaviour
    {
        public Canvas Target;
        public RectTransform Refer;

        public static Vector2 GetNotchMargin(int w, int h)
        {
            // Only exact portrait width and height pairs match, so swapped landscape values fall
            // through to Vector2.zero; two of the three sizes share one margin.
            if (w == 1242 && h == 2688)
            {
                return new Vector2(132f, 102f);
            }
            else if (w == 828 && h == 1792)
            {
                return new Vector2(88f, 68f);
            }
            else if (w == 1125 && h == 2436)
            {
                return new Vector2(132f, 102f);
            }

            return Vector2.zero;
        }

        public static int CalculateGameSize(
            float deviceFullPixels,
            float targetPixelLength,
            float gameFullSize)
        {
            // Converts by ratio, then truncates toward zero: 540 of 1080 device pixels with a game
            // size of 1920 gives 960.
            return (int)(targetPixelLength * gameFullSize / deviceFullPixels);
        }

        public static int CalculateNativeDPSize(
            float gameSize,
            float gameSizeFull,
            float pixelSizeFull,
            float pixelScale)
        {
            // Example: gameSize 960 of 1920, 1080 full pixels, scale 2 gives 1080 * 0.5 / 2 = 270.
            return (int)(pixelSizeFull * (gameSize / gameSizeFull) / pixelScale);
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
