// Stand-in for the native structs of the image-correction engine and the CalleRix line resizer
// that the C++/CLI wrapper 010 (PRIVARA.OrderController.ImageCorrection) was compiled against.
// Only the fields the wrapper touches; compiled into 010 (internal to it).
#pragma warning disable 0649

/// <summary>Engine state behind one ImageCorrection: flags and the face result of the last sampling.</summary>
internal struct ImageCorrectionNative
{
	public byte cancel;
	public byte sampled;
	public byte skipRedeye;
	public sFaceDetectResult faceDetect;
}

/// <summary>A face count and ten 40-byte face records (FaceDetectResult reads them at 4 + i * 40).</summary>
internal unsafe struct sFaceDetectResult
{
	public int faceNum;
	public fixed int faceInfo[10 * 10];
}

internal unsafe struct sFaceInfo
{
	public fixed int faceRect[8];
	public int faceInclination;
	public int faceAdjust;
}

internal struct sSpecifiedEyePoint
{
	public int X;
	public int Y;
}

internal unsafe struct sPivo
{
	public bool autoCorrect;
	public bool manualCorrect;
	public int size;
	public fixed int eyeData[15 * 2];

	/// <summary>The 15 eye points kept inline, so copying the record copies its eyes.</summary>
	public sSpecifiedEyePoint* eyeBuf
	{
		get
		{
			fixed (int* p = eyeData)
			{
				return (sSpecifiedEyePoint*)p;
			}
		}
	}
}

internal struct sYmcd
{
	public int yellow;
	public int magenta;
	public int cyan;
	public int density;
}

internal struct sApf
{
	public byte correct;
	public int scene;
	public int scene_level;
	public int shadow;
	public int highlight;
	public int saturation;
	public int color;
	public int noise_level;
	public int flesh_level;
	public int sharpness;
	public int brightness;
	public int contrast;
	public int smallface;
	public int whitening;
	public int slim;
}

internal struct sCorrectionParam
{
	public int step;
	public sYmcd ymcd;
	public sApf apf;
	public sPivo pivo;
}

internal enum EXRESIZEPIXELFORMAT
{
	RGB24 = 0,
	BGR24 = 1,
}

/// <summary>12 bytes, as ExRImageInfo allocates.</summary>
internal struct EXRESIZE_IMAGEINFO
{
	public int width;
	public int height;
	public EXRESIZEPIXELFORMAT format;
}
