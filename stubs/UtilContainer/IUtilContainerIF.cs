// Stand-in for the native image container interface (IUtilContainerIF) that 015's C++/CLI
// UtilContainerBuffer wraps and hands out through GetContainerIF(); its native library cannot be
// had here. Compiled into 015: a plain record describing the buffer's pixel block, which
// UtilContainerBuffer allocates and fills itself.
public unsafe struct IUtilContainerIF
{
	public int width;
	public int height;
	public int stride;
	public int bitsPerPixel;
	public byte* data;
}
