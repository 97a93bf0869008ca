/*
 * Shared RGBA colours in default, dark and very dark shades for devastation (red) and restoration
 * (green) visuals.
 */
using UnityEngine;

static class DefinedColors {
    public static Color32 DevastationDefault = new Color32(255, 56, 56, 255);
    public static Color32 DevastationDark = new Color32(66, 10, 10, 255);
    public static Color32 DevastationVeryDark = new Color32(37, 8, 2, 255);
    public static Color32 RestorationDefault = new Color32(56, 255, 56, 255);
    public static Color32 RestorationDark = new Color32(21, 94, 21, 255);
    public static Color32 RestorationVeryDark = new Color32(11, 43, 11, 255);
}
