/*
 * Pairs a ColorButton with its id; the default 255 maps to Empty.
 */
using UnityEngine;

public class ColorButtonInfo
{
    public ColorButton button;
    public byte id = 255;
}
