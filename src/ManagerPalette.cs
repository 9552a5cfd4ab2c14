using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public static class ManagerPalette
{
    /// <summary>
    /// Color transparente blanca
    /// </summary>
    public static Color TransparentWhite = new Color(1,1,1,0.0f);

    /// <summary>
    /// Color transparente blanca
    /// </summary>
    public static Color Transparent1 = new Color(1, 1, 1, 0.1f);

    /// <summary>
    /// Color transparente negra
    /// </summary>
    public static Color TransparentBlack = new Color(0,0,0,0.0f);
    /// <summary>
    /// Colores usados del juego
    /// </summary>
    public static Color[] Colors = new Color[]
    {
        new Color(0.4f, 0.7f, 0.2f), //Verde
        new Color(0.4f, 0f, 0.5f),   //Morado
        new Color(0f, 0.7f, 0.64f),   //Azulatado
        new Color(0.85f, 0.7f, 0.23f)	//Amarillo
    };

    //============================================
    /// <summary>
    /// Colores del juego en formato HEX
    /// </summary>
    public static int[] ColorsHex = new int[]
    {
        289336,   //verde: Pantone 349C
        38457,   //Azul: Pantone 355C
        4243884,   //Celeste: Pantone 7465C
        16046656,   //Amarillo: PANTONE 7404 C
        10210283,   //Morado: PANTONE 291C
        4226761,   //Verde: PANTONE 660C
        13216,   //Azul: PANTONE 286C
        269890,   //Azul: PANTONE 282C
        14942251,   //Fucsia: PANTONE 185 C
        15567616,   //Naranja: PANTONE 144 C
        15844352   //Amarillo: PANTONE 7406 C
    };


    /// <summary>
    /// The same values as ColorsHex, keyed by name. A lookup needs the key spelled exactly as here.
    /// </summary>
    public static Dictionary<string,int> ColorsPantone = new Dictionary<string,int>
    {
        {"PANTONE 349C", 289336},   //verde   
        {"PANTONE 355C", 38457},   //Azul 
        {"PANTONE 7465C", 4243884},   //Celeste 
        {"PANTONE 7404C", 16046656},   //Amarillo 
        {"PANTONE 291C", 10210283},   //Morado 
        {"PANTONE 660C", 4226761},   //Verde 
        {"PANTONE 286C", 13216},   //Azul 
        {"PANTONE 282C", 269890},   //Azul 
        {"PANTONE 185C", 14942251},   //Fucsia 
        {"PANTONE 144C", 15567616},   //Naranja 
        {"PANTONE 7406C", 15844352}   //Amarillo 
    };

    //=============================================
    /// <summary>
    /// Convierte de CMYK a color Unity
    /// </summary>
    public static Color CMYK2Color(int c, int m, int y, int k)
    {
        // c, m, y and k are percentages from 0 to 100. For example, 0, 50, 100, 20 gives r 0.8, g
        // 0.4, b 0. No alpha is passed, so the result is opaque.
        float tmp = (1f - (k / 100f));
        float r   = (1f - (c / 100f)) * tmp;
        float g   = (1f - (m / 100f)) * tmp;
        float b   = (1f - (y / 100f)) * tmp;

        return new Color(r,g,b);
    }

    //=============================================
    /// <summary>
    /// Convierte un color HEX con alpha en Color Unity
    /// </summary>
    public static Color Hex2Color(int hex, float alpha)
    {
        // Reads the low 24 bits as 0xRRGGBB and ignores higher bits. For example, 0x336699 gives
        // 0.2, 0.4, 0.6.
        float r = (hex >> 16) & 0xff;
        float g = (hex >> 8) & 0xff;
        float b = (hex >> 0) & 0xff;

        r /= 255.0f;
        g /= 255.0f;
        b /= 255.0f;

        return new Color(r, g, b, alpha);
    }

    public static string Color2Hex(Color32 color)
    {
        // "X2" writes each channel as two uppercase hex digits. Alpha is dropped.
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return "#" + hex;
    }

    public static Color Hex2Color(string hex)
    {
        // Expects six hex digits with no leading '#'. For example, "FF8000" gives 255, 128, 0.
        // Shorter or non-hex input throws. Alpha is always 255.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);


        return new Color32(r, g, b, 255);
    }
}
