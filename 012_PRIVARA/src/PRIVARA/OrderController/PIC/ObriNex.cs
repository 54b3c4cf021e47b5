/*
 * Wraps native PIC and PICEX structures in managed classes. Each class's Set reads a raw struct
 * pointer field by field at fixed byte offsets, mostly by indexing it as an int or short array,
 * and keeps the values in private fields behind properties. Embedded structs are read by building
 * the child wrapper (LongSize, SystemTime, RangeDataOpt and others) on the address of the embedded
 * block, so most wrappers are snapshots taken at construction. Going back to native memory uses
 * ToNative, which hands a caller-owned struct to Get and returns the same pointer.
 * UserPresetImportData instead keeps its native pointer and reads and writes lImportMode in place,
 * while UserPresetTemp and UserPresetImportHandle own HGlobal blocks that Dispose or the finalizer
 * frees.
 */
using msclr.interop;
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PIC {
	/// <summary>
	/// Summary for LongSize
	/// </summary>
	public unsafe partial class LongSize{
		/// <summary>
		/// Copies the two ints out of the native size when the object is built, so later changes to
		/// that native memory are not seen by this object.
		/// </summary>
		internal LongSize(EPUTIL_SIZE* in_obj){
			this.Set(in_obj);
		}

		/// <summary>
		/// Fills the caller-supplied struct s through Get and returns s itself, so the call can sit
		/// inline as an argument; s must point to writable memory the size of EPUTIL_SIZE.
		/// </summary>
		internal EPUTIL_SIZE* ToNative(EPUTIL_SIZE* s)
		{ 
		  Get(s); 
		  return s; 
		}

		/// <summary>
		/// Treats the struct as two consecutive 4-byte ints, height at byte 0 and width at byte 4,
		/// so a native block holding {480, 640} gives height 480 and width 640.
		/// </summary>
		internal void Set(EPUTIL_SIZE* in_obj) {
			this.__height = (((int*)(in_obj))[0]);
			this.__width = (((int*)(in_obj))[1]);
		}


		private int __height;

		public int height {
			get { return __height; }
			set { __height = value; }
		}

		private int __width;

		public int width {
			get { return __width; }
			set { __width = value; }
		}

	}
}


namespace PRIVARA {
	namespace OrderController {
		namespace PIC {
/// <summary>
/// Summary for Data
/// </summary>
public unsafe partial class Data<T> where T : struct {
    /// <summary>
    /// T must be int or an enum backed by int, because Set unboxes a boxed int into T and any other
    /// struct type throws InvalidCastException.
    /// </summary>
    internal Data(PIC_DATAW* in_obj){
      this.Set(in_obj);
    }

    internal PIC_DATAW* ToNative(PIC_DATAW* s)
      { 
        Get(s); 
        return s; 
      }

        /// <summary>
        /// Reads five 4-byte ints at bytes 0–19, then two shorts at bytes 20 and 22 (short indexes
        /// 10 and 11), then an embedded size; any nonzero flag word, such as 2, becomes true.
        /// </summary>
        internal void Set(PIC_DATAW* in_obj) {
          this.__lValue = (T)(object)((((int*)(in_obj))[0]));
          this.__bIsSetting = (((((int*)(in_obj))[1]) == 0) ? false : true);
          this.__bIsFixValue = (((((int*)(in_obj))[2]) == 0) ? false : true);
          this.__lAttribute = (((int*)(in_obj))[3]);
          this.__lResult = (DataResult)((((int*)(in_obj))[4]));
          this.__nOption1 = (((short*)(in_obj))[10]);
          this.__nOption2 = (((short*)(in_obj))[11]);
          // The paper size follows the shorts: 20 bytes of ints plus 4 bytes of shorts gives
          // offset 24, so its height is read at byte 24 and its width at byte 28.
          this.__stPaperSize = new LongSize(((EPUTIL_SIZE*)(((byte*)in_obj) + 24)));
        }

		private T __lValue;

		public T lValue {
			get { return __lValue; }
			set { __lValue = value; }
		}

		private bool __bIsSetting;

		public bool bIsSetting {
			get { return __bIsSetting; }
			set { __bIsSetting = value; }
		}

		private bool __bIsFixValue;

		public bool bIsFixValue {
			get { return __bIsFixValue; }
			set { __bIsFixValue = value; }
		}

		private int __lAttribute;

		public int lAttribute {
			get { return __lAttribute; }
			set { __lAttribute = value; }
		}

		private DataResult __lResult;

		public DataResult lResult {
			get { return __lResult; }
			set { __lResult = value; }
		}

		private short __nOption1;

		public short nOption1 {
			get { return __nOption1; }
			set { __nOption1 = value; }
		}

		private short __nOption2;

		public short nOption2 {
			get { return __nOption2; }
			set { __nOption2 = value; }
		}

		private LongSize __stPaperSize;

		public LongSize stPaperSize {
			get { return __stPaperSize; }
			set { __stPaperSize = value; }
		}

		/// <summary>
		/// Gives lValue as a plain int by boxing and unboxing, so it works only when T is int or an
		/// int-backed enum; the setter writes the same field that lValue uses.
		/// </summary>
		public int nValue {
			get { return (int)(object) __lValue; }
			set { __lValue = (T)(object) value; }
		}
}
/// <summary>
/// Summary for Range
/// </summary>
public unsafe class Range{

		/// <summary>
		/// Every property of Range has a private setter, so its values come only from Set reading a
		/// native range.
		/// </summary>
		private bool __bIsChanged;

		public bool bIsChanged {
			get { return __bIsChanged; }
			private set { __bIsChanged = value; }
		}

		private int __lDataCount;

		public int lDataCount {
			get { return __lDataCount; }
			private set { __lDataCount = value; }
		}

		private short __nOption1;

		public short nOption1 {
			get { return __nOption1; }
			private set { __nOption1 = value; }
		}

		private RangeType __nRangeDataType;

		public RangeType nRangeDataType {
			get { return __nRangeDataType; }
			private set { __nRangeDataType = value; }
		}

		private int __lMinValue;

		public int lMinValue {
			get { return __lMinValue; }
			private set { __lMinValue = value; }
		}

		private int __lMaxValue;

		public int lMaxValue {
			get { return __lMaxValue; }
			private set { __lMaxValue = value; }
		}

        /// <summary>
        /// Mixes widths over one block: ints at bytes 0 and 4, shorts at bytes 8 and 10 (short
        /// indexes 4 and 5), then min and max as ints at bytes 12 and 16 (int indexes 3 and 4),
        /// directly after the shorts with no gap.
        /// </summary>
        internal void Set(PIC_RANGEW* in_obj) {
          this.__bIsChanged = (((((int*)(in_obj))[0]) == 0) ? false : true);
          this.__lDataCount = (((int*)(in_obj))[1]);
          this.__nOption1 = (((short*)(in_obj))[4]);
          this.__nRangeDataType = (RangeType)((((short*)(in_obj))[5]));
          this.__lMinValue = (((int*)(in_obj))[3]);
          this.__lMaxValue = (((int*)(in_obj))[4]);
        }


    internal Range(PIC_RANGEW* in_obj){
      this.Set(in_obj);
    }

};
/// <summary>
/// Summary for Range2
/// </summary>
public unsafe class Range2{

		private bool __bIsChanged;

		public bool bIsChanged {
			get { return __bIsChanged; }
			private set { __bIsChanged = value; }
		}

		private int __lDataCount;

		public int lDataCount {
			get { return __lDataCount; }
			private set { __lDataCount = value; }
		}

		private short __nOption1;

		public short nOption1 {
			get { return __nOption1; }
			private set { __nOption1 = value; }
		}

        /// <summary>
        /// Reads the same first ten bytes that Range.Set does (the flag at 0, the count at 4, the
        /// short at 8) and nothing past them.
        /// </summary>
        internal void Set(PIC_RANGE2W* in_obj) {
          this.__bIsChanged = (((((int*)(in_obj))[0]) == 0) ? false : true);
          this.__lDataCount = (((int*)(in_obj))[1]);
          this.__nOption1 = (((short*)(in_obj))[4]);
        }


    internal Range2(PIC_RANGE2W* in_obj){
      this.Set(in_obj);
    }

};
/// <summary>
/// Summary for RangeDataOptSize
/// </summary>
public unsafe class RangeDataOptSize{

		private LongSize __stPaperSize1;

		public LongSize stPaperSize1 {
			get { return __stPaperSize1; }
			private set { __stPaperSize1 = value; }
		}

		private LongSize __stPaperSize2;

		public LongSize stPaperSize2 {
			get { return __stPaperSize2; }
			private set { __stPaperSize2 = value; }
		}

        /// <summary>
        /// Two 8-byte sizes sit back to back, the first at byte 0 and the second at byte 8.
        /// </summary>
        internal void Set(PIC_RANGEDATAOPT_SIZE* in_obj) {
          this.__stPaperSize1 = new LongSize(((EPUTIL_SIZE*)in_obj));
          this.__stPaperSize2 = new LongSize(((EPUTIL_SIZE*)(((byte*)in_obj) + 8)));
        }


    internal RangeDataOptSize(PIC_RANGEDATAOPT_SIZE* in_obj){
      this.Set(in_obj);
    }

};
/// <summary>
/// Summary for RangeDataOptData
/// </summary>
public unsafe class RangeDataOptData{

		private int __lOption1;

		public int lOption1 {
			get { return __lOption1; }
			private set { __lOption1 = value; }
		}

		private int __lOption2;

		public int lOption2 {
			get { return __lOption2; }
			private set { __lOption2 = value; }
		}

		private int __lOption3;

		public int lOption3 {
			get { return __lOption3; }
			private set { __lOption3 = value; }
		}

		private int __lOption4;

		public int lOption4 {
			get { return __lOption4; }
			private set { __lOption4 = value; }
		}

        /// <summary>
        /// Four consecutive 4-byte ints at bytes 0, 4, 8 and 12.
        /// </summary>
        internal void Set(PIC_RANGEDATAOPT_DATA* in_obj) {
          this.__lOption1 = (((int*)(in_obj))[0]);
          this.__lOption2 = (((int*)(in_obj))[1]);
          this.__lOption3 = (((int*)(in_obj))[2]);
          this.__lOption4 = (((int*)(in_obj))[3]);
        }

    internal RangeDataOptData(PIC_RANGEDATAOPT_DATA* in_obj){
      this.Set(in_obj);
    }

};
/// <summary>
/// Summary for RangeDataOpt
/// </summary>
public unsafe class RangeDataOpt{

		private RangeDataOptSize __stSize;

		public RangeDataOptSize stSize {
			get { return __stSize; }
			private set { __stSize = value; }
		}

		private RangeDataOptData __stData;

		public RangeDataOptData stData {
			get { return __stData; }
			private set { __stData = value; }
		}

        /// <summary>
        /// Both views are built on the same address, so one 16-byte block is read both as two sizes
        /// and as four ints: lOption1 equals stSize.stPaperSize1.height, lOption2 its width,
        /// lOption3 stPaperSize2.height and lOption4 its width.
        /// </summary>
        internal void Set(PIC_RANGEDATAOPT* in_obj) {
          this.__stSize = new RangeDataOptSize(((PIC_RANGEDATAOPT_SIZE*)in_obj));
          this.__stData = new RangeDataOptData(((PIC_RANGEDATAOPT_DATA*)in_obj));
        }

    internal RangeDataOpt(PIC_RANGEDATAOPT* in_obj){
      this.Set(in_obj);
    }

};
/// <summary>
/// Summary for RangeData
/// </summary>
public unsafe class RangeData<T> where T : struct {

		private T __lValue;

		public T lValue {
			get { return __lValue; }
			private set { __lValue = value; }
		}

		private bool __bIsEnable;

		public bool bIsEnable {
			get { return __bIsEnable; }
			private set { __bIsEnable = value; }
		}

		private RangeDataOpt __uOption;

		public RangeDataOpt uOption {
			get { return __uOption; }
			private set { __uOption = value; }
		}


        /// <summary>
        /// The value is at byte 0, the enable flag at byte 4 and the option block at byte 8; the
        /// unboxing into T has the same int or int-enum rule as Data.
        /// </summary>
        internal void Set(PIC_RANGEDATAW* in_obj) {
          this.__lValue = (T)(object)((((int*)(in_obj))[0]));
          this.__bIsEnable = (((((int*)(in_obj))[1]) == 0) ? false : true);
          this.__uOption = new RangeDataOpt(((PIC_RANGEDATAOPT*)(((byte*)in_obj) + 8)));
        }


    internal RangeData(PIC_RANGEDATAW* in_obj){
      this.Set(in_obj);
    }

		/// <summary>
		/// lValue has a private setter, so this public int setter is the only way for outside code
		/// to change the value.
		/// </summary>
		public int nValue {
			get { return (int)(object) __lValue; }
			set { __lValue = (T)(object) value; }
		}
};
/// <summary>
/// Summary for RangeData2
/// </summary>
public unsafe class RangeData2<T> where T : struct {

		private T __lValue;

		public T lValue {
			get { return __lValue; }
			private set { __lValue = value; }
		}

		private bool __bIsEnable;

		public bool bIsEnable {
			get { return __bIsEnable; }
			private set { __bIsEnable = value; }
		}


        /// <summary>
        /// Reads only the first 8 bytes: the value at byte 0 and the enable flag at byte 4.
        /// </summary>
        internal void Set(PIC_RANGEDATA2W* in_obj) {
          this.__lValue = (T)(object)((((int*)(in_obj))[0]));
          this.__bIsEnable = (((((int*)(in_obj))[1]) == 0) ? false : true);
        }


    internal RangeData2(PIC_RANGEDATA2W* in_obj){
      this.Set(in_obj);
    }

		public int nValue {
			get { return (int)(object) __lValue; }
			set { __lValue = (T)(object) value; }
		}
};
/// <summary>
/// Summary for StringType
/// </summary>
public unsafe class StringType{


		private String __pBuffer;

		public String pBuffer {
			get { return __pBuffer; }
			private set { __pBuffer = value; }
		}

		private int __lValue1;

		public int lValue1 {
			get { return __lValue1; }
			private set { __lValue1 = value; }
		}

		private int __lValue2;

		public int lValue2 {
			get { return __lValue2; }
			private set { __lValue2 = value; }
		}

		private LongSize __stResolution;

		public LongSize stResolution {
			get { return __stResolution; }
			private set { __stResolution = value; }
		}

        internal void Set(PICEX_STRINGTYPEW* in_obj) {
          // The text is read as ANSI even though the struct name ends in W.
          this.__pBuffer = Marshal.PtrToStringAnsi((IntPtr)in_obj->pBuffer);
          this.__lValue1 = in_obj->lValue1;
          this.__lValue2 = in_obj->lValue2;
          // The resolution wrapper is built on the address of the field embedded in this struct,
          // so its height and width are copied out of the same block.
          this.__stResolution = new LongSize(&in_obj->stResolution);
        }

    internal StringType(PICEX_STRINGTYPEW* in_obj){
      this.Set(in_obj);
    }

    /// <summary>
    /// Leaves every field at its default (null buffer, zero values, null stResolution); the
    /// populating Set is internal.
    /// </summary>
    public StringType(){
    }

};
/// <summary>
/// Summary for PrintDialog
/// </summary>
public unsafe partial class PrintDialog{

		private IntPtr __hWndParent;

		public IntPtr hWndParent {
			get { return __hWndParent; }
			set { __hWndParent = value; }
		}

		private DialogType __nDialogType;

		public DialogType nDialogType {
			get { return __nDialogType; }
			set { __nDialogType = value; }
		}

		private DialogResult __nResult;

		public DialogResult nResult {
			get { return __nResult; }
			// Outside code can set the parent window and the dialog type, but the result only
			// arrives through Set.
			private set { __nResult = value; }
		}

    internal PrintDialog(PICEX_PRINTDIALOG* in_obj){
      this.Set(in_obj);
    }



      internal PICEX_PRINTDIALOG* ToNative(PICEX_PRINTDIALOG* s)
      { 
        Get(s); 
        return s; 
      }

        /// <summary>
        /// The parent handle comes from a 4-byte int at byte 0 and is widened to IntPtr; the dialog
        /// type and result follow at bytes 4 and 8.
        /// </summary>
        internal void Set(PICEX_PRINTDIALOG* in_obj) {
          this.__hWndParent = new IntPtr((((int*)(in_obj))[0]));
          this.__nDialogType = (DialogType)((((int*)(in_obj))[1]));
          this.__nResult = (DialogResult)((((int*)(in_obj))[2]));
        }
};
/// <summary>
/// Summary for UserPreset
/// </summary>
public unsafe partial class UserPreset{


		private bool __bIsEnable;

		public bool bIsEnable {
			get { return __bIsEnable; }
			private set { __bIsEnable = value; }
		}

		private int __lPresetID;

		public int lPresetID {
			get { return __lPresetID; }
			private set { __lPresetID = value; }
		}

		private bool __bIsExported;

		public bool bIsExported {
			get { return __bIsExported; }
			set { __bIsExported = value; }
		}


    internal UserPreset(PICEX_USERPRESET* in_obj){
      this.Set(in_obj);
    }

    internal PICEX_USERPRESET* ToNative(PICEX_USERPRESET* s)
      { 
        Get(s); 
        return s; 
      }

        /// <summary>
        /// Reads three 4-byte words: the enable flag, the preset id and the exported flag; of
        /// these, only bIsExported can be changed from outside.
        /// </summary>
        internal void Set(PICEX_USERPRESET* in_obj) {
          this.__bIsEnable = (((((int*)(in_obj))[0]) == 0) ? false : true);
          this.__lPresetID = (((int*)(in_obj))[1]);
          this.__bIsExported = (((((int*)(in_obj))[2]) == 0) ? false : true);
        }
};
/// <summary>
/// Owns at most one HGlobal block of native UserPreset copies; each Convert replaces the previous
/// block, and Dispose or the finalizer frees the current one.
/// </summary>
internal unsafe class UserPresetTemp : IDisposable {
	private PICEX_USERPRESET* _ptr;

	internal UserPresetTemp(){_ptr = null;}

	/// <summary>
	/// Replaces the block with the native form of in_data and returns it.
	/// </summary>
	internal PICEX_USERPRESET* Convert(UserPreset[] in_data)
	{
		// Frees the block from any earlier Convert first, so pointers returned by that earlier
		// call must not be used after this one.
		Cleanup();
		// Math.Max keeps the request above zero, so an empty array still gets room for one element
		// and a non-null pointer, while three presets get room for three; a null array throws on
		// Length.
		_ptr = (PICEX_USERPRESET*)Marshal.AllocHGlobal(Math.Max(1, in_data.Length) * sizeof(PICEX_USERPRESET));
		for(int i=0; i<in_data.Length; ++i){
			// _ptr + i steps by whole PICEX_USERPRESET elements, so element i is written at byte i
			// × sizeof(PICEX_USERPRESET).
			in_data[i].ToNative(_ptr + i);
		}
		return _ptr;
	}

      ///
      /// 클린업 작업
      ///
      private void Cleanup()
      {		 
		// Resetting to null after the free means a repeated Cleanup, from another Convert or
		// Dispose, skips the free.
		if(_ptr != null)
			Marshal.FreeHGlobal((IntPtr)_ptr);

		_ptr = null;
      }

      /// <summary>
      /// Frees the block even if Dispose was never called; freeing unmanaged memory needs no other
      /// managed object, so it behaves the same on both paths.
      /// </summary>
      ~UserPresetTemp()
      {
          Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
          Cleanup();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }
} ;
/// <summary>
/// Summary for UserPresetRange
/// </summary>
public unsafe partial class UserPresetRange : IDisposable {

		private bool __bIsChanged;

		public bool bIsChanged {
			get { return __bIsChanged; }
			private set { __bIsChanged = value; }
		}

		private int __lDataCount;

		public int lDataCount {
			get { return __lDataCount; }
			private set { __lDataCount = value; }
		}

		private UserPreset[] __pData;

		public UserPreset[] pData {
			get { return __pData; }
			private set { __pData = value; }
		}

      internal PICEX_USERPRESETRANGE* ToNative(PICEX_USERPRESETRANGE* s)
      { 
        Get(s); 
        return s; 
      }

        /// <summary>
        /// Takes the changed flag and count from the first two words and the preset array pointer
        /// from the 4-byte word at byte 8, then wraps lDataCount consecutive presets, so a count of
        /// 3 wraps pPresets[0] to pPresets[2]. A count of 0 gives an empty array without reading
        /// the pointer, and a negative count throws OverflowException.
        /// </summary>
        internal void Set(PICEX_USERPRESETRANGE* in_obj) {
          this.__bIsChanged = (((((int*)(in_obj))[0]) == 0) ? false : true);
          this.__lDataCount = (((int*)(in_obj))[1]);
          PICEX_USERPRESET* pPresets = (PICEX_USERPRESET*)((((int*)(in_obj))[2]));
          this.__pData = new UserPreset[this.__lDataCount];
          for(int i=0; i<this.__pData.Length; ++i){
              // Each UserPreset copies its element when built, so the wrappers keep their values
              // after the native array is gone.
              this.__pData[i] = new UserPreset(pPresets + i);
          }
        }

	/// <summary>
	/// Created with this object and disposed together with it.
	/// </summary>
	private readonly UserPresetTemp _converter = new UserPresetTemp();
    public void _UserPreset_Can_Be_Not_Used_Attribute_NotUsed(){}

      /// <summary>
      /// Only an explicit Dispose releases the converter here; if this object is simply dropped,
      /// the converter's own finalizer frees its block.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
          if (disposing)
              _converter.Dispose();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }
};
/// <summary>
/// Summary for UserPresetInfo
/// </summary>
public unsafe class UserPresetInfo {


		private PresetKey __lKey;

		public PresetKey lKey {
			get { return __lKey; }
			private set { __lKey = value; }
		}

		private String __pszKey;

		public String pszKey {
			get { return __pszKey; }
			private set { __pszKey = value; }
		}

		private String __pszValue;

		public String pszValue {
			get { return __pszValue; }
			private set { __pszValue = value; }
		}

    internal UserPresetInfo(PICEX_USERPRESETINFOW* in_obj){
      this.Set(in_obj);
    }

        /// <summary>
        /// The key is at byte 0, followed by pointers to null-terminated UTF-16 strings at bytes 4
        /// and 8; both strings are copied into managed strings.
        /// </summary>
        internal void Set(PICEX_USERPRESETINFOW* in_obj) {
          this.__lKey = (PresetKey)((((int*)(in_obj))[0]));
          this.__pszKey = Marshal.PtrToStringUni(new IntPtr((((int*)(in_obj))[1])));
          this.__pszValue = Marshal.PtrToStringUni(new IntPtr((((int*)(in_obj))[2])));
        }

};
/// <summary>
/// Summary for SystemTime
/// </summary>
public unsafe partial class SystemTime {

		private short __wYear;

		public short wYear {
			get { return __wYear; }
			private set { __wYear = value; }
		}

		private short __wMonth;

		public short wMonth {
			get { return __wMonth; }
			private set { __wMonth = value; }
		}

		private short __wDayOfWeek;

		public short wDayOfWeek {
			get { return __wDayOfWeek; }
			private set { __wDayOfWeek = value; }
		}

		private short __wDay;

		public short wDay {
			get { return __wDay; }
			private set { __wDay = value; }
		}

		private short __wHour;

		public short wHour {
			get { return __wHour; }
			private set { __wHour = value; }
		}

		private short __wMinute;

		public short wMinute {
			get { return __wMinute; }
			private set { __wMinute = value; }
		}

		private short __wSecond;

		public short wSecond {
			get { return __wSecond; }
			private set { __wSecond = value; }
		}

		private short __wMilliseconds;

		public short wMilliseconds {
			get { return __wMilliseconds; }
			private set { __wMilliseconds = value; }
		}

        /// <summary>
        /// Reads the eight 16-bit words of a Win32 SYSTEMTIME in order; the cast to short keeps
        /// values up to 32767 and turns larger ones negative, so 40000 becomes -25536.
        /// </summary>
        internal void Set(_SYSTEMTIME* in_obj) {
          this.__wYear = (short)((((ushort*)(in_obj))[0]));
          this.__wMonth = (short)((((ushort*)(in_obj))[1]));
          this.__wDayOfWeek = (short)((((ushort*)(in_obj))[2]));
          this.__wDay = (short)((((ushort*)(in_obj))[3]));
          this.__wHour = (short)((((ushort*)(in_obj))[4]));
          this.__wMinute = (short)((((ushort*)(in_obj))[5]));
          this.__wSecond = (short)((((ushort*)(in_obj))[6]));
          this.__wMilliseconds = (short)((((ushort*)(in_obj))[7]));
        }

    internal SystemTime(_SYSTEMTIME* in_obj){
      this.Set(in_obj);
    }

      internal _SYSTEMTIME* ToNative(_SYSTEMTIME* s)
      { 
        Get(s); 
        return s; 
      }
};
/// <summary>
/// Summary for UserPresetImportData
/// </summary>
public unsafe class UserPresetImportData {


		private String __pszName;

		public String pszName {
			get { return __pszName; }
			private set { __pszName = value; }
		}

		private SystemTime __stDate;

		public SystemTime stDate {
			get { return __stDate; }
			private set { __stDate = value; }
		}

		private ListResult __lListResult;

		public ListResult lListResult {
			get { return __lListResult; }
			private set { __lListResult = value; }
		}

		private SystemTime __stDateDriver;

		public SystemTime stDateDriver {
			get { return __stDateDriver; }
			private set { __stDateDriver = value; }
		}

		private ImportResult __lImportResult;

		public ImportResult lImportResult {
			get { return __lImportResult; }
			private set { __lImportResult = value; }
		}

	/// <summary>
	/// Unlike the other wrappers, this keeps the native pointer, so the native entry must stay
	/// allocated for as long as lImportMode or ToNative is used.
	/// </summary>
	private PICEX_USERPRESET_IMPORTDATAW* _ptr;

    /// <summary>
    /// Layout: a name pointer at byte 0, a 16-byte SYSTEMTIME at bytes 4–19, the list result at
    /// byte 20 (int index 5), a second SYSTEMTIME at bytes 24–39, the import mode at 40 and the
    /// import result at 44. Everything except the import mode is copied once here.
    /// </summary>
    internal UserPresetImportData(PICEX_USERPRESET_IMPORTDATAW* in_pObj){
	  _ptr = in_pObj;
      this.__pszName = Marshal.PtrToStringUni(new IntPtr((((int*)(_ptr))[0])));
	  this.__stDate = new SystemTime(((_SYSTEMTIME*)(((byte*)_ptr) + 4)));
	  this.__lListResult = (ListResult)((((int*)_ptr)[5]));
      this.__stDateDriver = new SystemTime(((_SYSTEMTIME*)(((byte*)_ptr) + 24)));
	  this.__lImportResult = (ImportResult)((((int*)(((byte*)_ptr) + 44))[0]));
    }

		/// <summary>
		/// Each get reads the current int at byte 40 and each set writes there, so a change shows
		/// up in the block that ToNative returns.
		/// </summary>
		public ImportMode lImportMode {
			get { return (ImportMode) (*(int*)(((byte*)_ptr) + 40)); }
			set { *(int*)(((byte*)_ptr) + 40) = (int) value; }
		}

      /// <summary>
      /// Returns the very pointer this object was built on, including any lImportMode writes.
      /// </summary>
      internal PICEX_USERPRESET_IMPORTDATAW* ToNative()
      { 
        return _ptr; 
      }
};
/// <summary>
/// Summary for UserPresetImportHandle
/// </summary>
internal unsafe class UserPresetImportHandle : IDisposable
{
		/// <summary>
		/// The native import block owned by this handle; Ptr exposes it and Cleanup frees it with
		/// FreeHGlobal.
		/// </summary>
		private PICEX_USERPRESET_IMPORTW* _pInst;

		internal PICEX_USERPRESET_IMPORTW* Ptr{ get {return _pInst; }}

      ///
      /// 클린업 작업
      ///
      private void Cleanup()
      {		 
		Marshal.FreeHGlobal((IntPtr)_pInst);
      }

      /// <summary>
      /// Frees the block if Dispose was not called; Dispose suppresses this finalizer so the block
      /// is freed once on that path.
      /// </summary>
      ~UserPresetImportHandle()
      {
          Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
          Cleanup();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }
} ;
/// <summary>
/// Summary for UserPresetImport
/// </summary>
public unsafe class UserPresetImport : IDisposable {

		private IntPtr __pImportData;

		public IntPtr pImportData {
			get { return __pImportData; }
			private set { __pImportData = value; }
		}

		private int __lDataCount;

		public int lDataCount {
			get { return __lDataCount; }
			private set { __lDataCount = value; }
		}

		private UserPresetImportData[] __pData;

		public UserPresetImportData[] pData {
			get { return __pData; }
			private set { __pData = value; }
		}

		  /// <summary>
		  /// Passes the handle's pointer through, so Ptr and Synchronize work on the same native
		  /// block.
		  /// </summary>
		  internal PICEX_USERPRESET_IMPORTW* Ptr{ get {return _inst.Ptr; }}

		/// <summary>
		/// Rebuilds the managed view from the handle's block: word 0 holds the import data pointer,
		/// word 1 the count and word 2 the base of the entry array. While the pointer is null
		/// nothing changes and earlier values stay.
		/// </summary>
		internal void Synchronize(){
			if (_inst.Ptr != null){
			  this.__pImportData = new IntPtr((((int*)(_inst.Ptr))[0]));
		    this.__lDataCount = (((int*)(_inst.Ptr))[1]);

			UserPresetImportData[] pL;
			// Sizes the array from the count word: zero gives an empty array, and a negative count
			// throws OverflowException.
			pL = new UserPresetImportData[(((int*)(_inst.Ptr))[1])];
			this.__pData = pL;

			for(int i=0; i<__pData.Length; ++i){
			    // Entries are 1072 bytes apart, so entry 2 starts 2144 bytes past the base; each
			    // wrapper keeps its own pointer into this array, so entries stay valid only while
			    // that native array does.
			    this.__pData[i] = new UserPresetImportData(((PICEX_USERPRESET_IMPORTDATAW*)(((byte*)(((int*)(_inst.Ptr))[2])) + i*1072)));
			}
			}				
		}

	/// <summary>
	/// Created with this object; only an explicit Dispose releases it here, otherwise its own
	/// finalizer does.
	/// </summary>
	private readonly UserPresetImportHandle _inst = new UserPresetImportHandle();
    public void _UserPresetImportHandle_Can_Be_Not_Used_Attribute_NotUsed(){}

      protected virtual void Dispose(bool disposing)
      {
          if (disposing)
              _inst.Dispose();
      }

      public void Dispose()
      {
          Dispose(true);
          GC.SuppressFinalize(this);
      }
};
/// <summary>
/// Summary for PrinterParamSpec
/// </summary>
public unsafe class PrinterParamSpec {


		private ICType __lIcType;

		public ICType lIcType {
			get { return __lIcType; }
			private set { __lIcType = value; }
		}

		private int __lIcCount;

		public int lIcCount {
			get { return __lIcCount; }
			private set { __lIcCount = value; }
		}

		private int __lTankCount;

		public int lTankCount {
			get { return __lTankCount; }
			private set { __lTankCount = value; }
		}

		private int __lStringSize;

		public int lStringSize {
			get { return __lStringSize; }
			private set { __lStringSize = value; }
		}

		private int __lSerialSize;

		public int lSerialSize {
			get { return __lSerialSize; }
			private set { __lSerialSize = value; }
		}

		private String __pszVersion;

		public String pszVersion {
			get { return __pszVersion; }
			private set { __pszVersion = value; }
		}

		private String __pszDriverName;

		public String pszDriverName {
			get { return __pszDriverName; }
			private set { __pszDriverName = value; }
		}

    internal PrinterParamSpec(PICEX_PRINTERPARAM_SPECW* in_obj){
      this.Set(in_obj);
    }

        /// <summary>
        /// Reads five 4-byte ints at bytes 0–19, then pointers to UTF-16 strings at bytes 20 and
        /// 24; both strings are copied, so the native strings need not outlive this object.
        /// </summary>
        internal void Set(PICEX_PRINTERPARAM_SPECW* in_obj) {

          this.__lIcType = (ICType)((((int*)(in_obj))[0]));
          this.__lIcCount = (((int*)(in_obj))[1]);
          this.__lTankCount = (((int*)(in_obj))[2]);
          this.__lStringSize = (((int*)(in_obj))[3]);
          this.__lSerialSize = (((int*)(in_obj))[4]);
          this.__pszVersion = Marshal.PtrToStringUni(new IntPtr((((int*)(in_obj))[5])));
          this.__pszDriverName = Marshal.PtrToStringUni(new IntPtr((((int*)(in_obj))[6])));
        }
};
}
}
}
