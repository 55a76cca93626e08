/*
 * Bit flags for flipping and rotating tiles, set in the top byte and combinable with bitwise OR.
 */
using System;

[Flags]
public enum tk2dTileFlags {
	None = 0x00000000,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000,
}
