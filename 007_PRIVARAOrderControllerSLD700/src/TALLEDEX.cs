/*
 * Wraps a native printer SDK for managed callers: it reads a media table record out of unmanaged
 * memory, owns the native request block and the loaded SDK module, and routes SDK callbacks to
 * per-printer handlers. A media table query sets nMediaIndex on InfoMediaTableRequest, hands its
 * Ptr to the native side, then calls Synchronize, which copies the reply into a MediaTableInfo
 * through fixed byte offsets. SLD700SDKCallBack keeps one native-callable receiver per callback
 * kind. When the SDK calls a receiver, it wraps the raw pointer in an info object, reads its
 * printer handle and invokes the handler registered for that handle, falling back to handlers
 * stored under IntPtr.Zero. Handlers registered before a printer handle exists stay under
 * IntPtr.Zero until DefinitiveRegister moves them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
	/// <summary>
	/// Managed snapshot of one media table record; every property has a private setter, so values
	/// change only through Set.
	/// </summary>
	public class MediaTableInfo
	{
		private byte __nMediaID;

		private byte[] __bySkew;

		private short __sPaperThickness;

		private short[] __sPaperFeed;

		private short[] __sSSparam;

		private byte __byCutParam;

		private short[][] __sBiDParam;

		private short[][] __sBiDUserSetting;

		private byte __byAPGPosition;

		private byte[][] __byHeaterParam;

		private uint[] __uBRSOffset;

		public byte nMediaID
		{
			get
			{
				return __nMediaID;
			}
			private set
			{
				__nMediaID = value;
			}
		}

		public byte[] bySkew
		{
			get
			{
				return __bySkew;
			}
			private set
			{
				__bySkew = value;
			}
		}

		public short sPaperThickness
		{
			get
			{
				return __sPaperThickness;
			}
			private set
			{
				__sPaperThickness = value;
			}
		}

		public short[] sPaperFeed
		{
			get
			{
				return __sPaperFeed;
			}
			private set
			{
				__sPaperFeed = value;
			}
		}

		public short[] sSSparam
		{
			get
			{
				return __sSSparam;
			}
			private set
			{
				__sSSparam = value;
			}
		}

		public byte byCutParam
		{
			get
			{
				return __byCutParam;
			}
			private set
			{
				__byCutParam = value;
			}
		}

		public short[][] sBiDParam
		{
			get
			{
				return __sBiDParam;
			}
			private set
			{
				__sBiDParam = value;
			}
		}

		public short[][] sBiDUserSetting
		{
			get
			{
				return __sBiDUserSetting;
			}
			private set
			{
				__sBiDUserSetting = value;
			}
		}

		public byte byAPGPosition
		{
			get
			{
				return __byAPGPosition;
			}
			private set
			{
				__byAPGPosition = value;
			}
		}

		public byte[][] byHeaterParam
		{
			get
			{
				return __byHeaterParam;
			}
			private set
			{
				__byHeaterParam = value;
			}
		}

		public uint[] uBRSOffset
		{
			get
			{
				return __uBRSOffset;
			}
			private set
			{
				__uBRSOffset = value;
			}
		}

		/// <summary>
		/// The record is read at once, so in_obj must point at a complete record when the object is
		/// built.
		/// </summary>
		internal unsafe MediaTableInfo(PSM_MEDIA_TABLE_INFO* in_obj)
		{
			Set(in_obj);
		}

		/// <summary>
		/// Reads the record as packed fields at fixed byte offsets, each ending where the next
		/// begins. For example, bySkew starts at 1 with 7 bytes and ends at 8, where
		/// sPaperThickness starts. sPaperFeed starts at 10 with 7 shorts (14 bytes) and ends at 24,
		/// where sSSparam starts. uBRSOffset covers 104 through 111, the highest byte read.
		/// </summary>
		internal unsafe void Set(PSM_MEDIA_TABLE_INFO* in_obj)
		{
			__nMediaID = *(byte*)in_obj;
			__sPaperThickness = *(short*)((byte*)in_obj + 8);
			// Offset 38 follows sSSparam, which spans 24 to 37 (7 shorts); the byte at 39 is not
			// read.
			__byCutParam = *(byte*)((byte*)in_obj + 38);
			__byAPGPosition = *(byte*)((byte*)in_obj + 72);
			__bySkew = Module1.ReadByteArray((byte*)in_obj + 1, 7);
			__sPaperFeed = Module1.ReadInt16Array((short*)((byte*)in_obj + 10), 7);
			__sSSparam = Module1.ReadInt16Array((short*)((byte*)in_obj + 24), 7);
			__uBRSOffset = Module1.ReadUInt32Array((uint*)((byte*)in_obj + 104), 2);
			// Two 4 x 2 short tables of 16 bytes each: sBiDParam spans 40 to 55 and
			// sBiDUserSetting spans 56 to 71, so byAPGPosition sits right after them at 72.
			__sBiDParam = ReadInt16Rows((short*)((byte*)in_obj + 40), 4, 2);
			__sBiDUserSetting = ReadInt16Rows((short*)((byte*)in_obj + 56), 4, 2);
			// The heater table is 4 rows of 7 bytes, from 73 to 100; bytes 101 to 103 are skipped
			// before uBRSOffset.
			__byHeaterParam = ReadByteRows((byte*)in_obj + 73, 4, 7);
		}

		/// <summary>
		/// Splits a flat block into in_count1 rows of in_count2 shorts. The pointer steps in
		/// shorts, so with 4 x 2 the rows start at in_src plus 0, 2, 4 and 6 shorts (byte offsets
		/// 0, 4, 8, 12). An in_count1 of 0 gives an empty outer array, because the do loop is
		/// entered only after the length check.
		/// </summary>
		private unsafe short[][] ReadInt16Rows(short* in_src, int in_count1, int in_count2)
		{
			short[][] array = new short[in_count1][];
			int index = 0;
			if (0 < array.Length)
			{
				short* current = in_src;
				do
				{
					array[index] = Module1.ReadInt16Array(current, in_count2);
					index++;
					current += in_count2;
				}
				while (index < array.Length);
			}
			return array;
		}

		/// <summary>
		/// Byte counterpart of ReadInt16Rows: row i starts at in_src + i * in_count2 bytes, so 4 x 7
		/// reads 28 bytes.
		/// </summary>
		private unsafe byte[][] ReadByteRows(byte* in_src, int in_count1, int in_count2)
		{
			byte[][] array = new byte[in_count1][];
			int index = 0;
			if (0 < array.Length)
			{
				byte* current = in_src;
				do
				{
					array[index] = Module1.ReadByteArray(current, in_count2);
					index++;
					current += in_count2;
				}
				while (index < array.Length);
			}
			return array;
		}
	}
	/// <summary>
	/// Owns the native block of one media table request and releases it through Module1.delete when
	/// disposed.
	/// </summary>
	internal class MediaTableRequestHandle : IDisposable
	{
		/// <summary>
		/// Handed out through Ptr; Dispose(true) sets it to null after deleting, so Ptr yields null
		/// afterwards.
		/// </summary>
		private unsafe PSM_MEDIA_TABLE_REQUEST* _pInst;

		internal unsafe PSM_MEDIA_TABLE_REQUEST* Ptr => _pInst;

		private unsafe void ReleaseOnDispose()
		{
			Module1.delete((void*)_pInst);
		}

		private unsafe void ReleaseOnFinalize()
		{
			Module1.delete((void*)_pInst);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// Dispose deletes _pInst and clears it, so a second Dispose call does not pass the
				// same pointer to delete again.
				if (_pInst != null)
				{
					Module1.delete((void*)_pInst);
					_pInst = null;
				}
			}
			else
			{
				ReleaseOnFinalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Managed side of a media table query: nMediaIndex is the input, stInfo is the result filled
	/// in by Synchronize, and _inst owns the native request block itself.
	/// </summary>
	public class InfoMediaTableRequest : IUnManagedSynchronizable, IDisposable
	{
		private byte __nMediaIndex;

		private MediaTableInfo __stInfo;

		/// <summary>
		/// Disposed together with this object in Dispose(true); its block is shared by Ptr and
		/// Synchronize.
		/// </summary>
		private readonly MediaTableRequestHandle _inst;

		public byte nMediaIndex
		{
			get
			{
				return __nMediaIndex;
			}
			set
			{
				__nMediaIndex = value;
			}
		}

		public MediaTableInfo stInfo
		{
			get
			{
				return __stInfo;
			}
			private set
			{
				__stInfo = value;
			}
		}

		/// <summary>
		/// Writes nMediaIndex into byte 0 of the request block before returning the pointer. A
		/// change to nMediaIndex therefore reaches the native side only when Ptr is read again.
		/// </summary>
		public virtual unsafe void* Ptr
		{
			get
			{
				*(byte*)_inst.Ptr = this.__nMediaIndex;
				return _inst.Ptr;
			}
		}

		/// <summary>
		/// Meant to run after the native call has filled the block. Byte 0 holds the index and the
		/// media record starts 4 bytes in, so the offsets in MediaTableInfo.Set are relative to
		/// block offset 4, and its uBRSOffset ends at block byte 115. Set updates the existing
		/// stInfo in place, so references callers already hold see the new values.
		/// </summary>
		public virtual unsafe void Synchronize()
		{
			this.__nMediaIndex = *(byte*)_inst.Ptr;
			__stInfo.Set((PSM_MEDIA_TABLE_INFO*)((byte*)_inst.Ptr + 4));
		}

		public void Reserved()
		{
		}

		/// <summary>
		/// Only the managed dispose path releases _inst; Dispose(false) does nothing here.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				_inst.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Holds one module handle from LoadLibrary and releases it with FreeLibrary.
	/// </summary>
	internal class NativeSdkLoader : IDisposable
	{
		private unsafe HINSTANCE__* _hModule;

		/// <summary>
		/// Clears _hModule after FreeLibrary, so repeated calls from Load, Dispose or both free the
		/// module at most once.
		/// </summary>
		public unsafe void Free()
		{
			HINSTANCE__* hModule = _hModule;
			if (hModule != null)
			{
				Module1.FreeLibrary(hModule);
				_hModule = null;
			}
		}

		public NativeSdkLoader()
		{
		}

		/// <summary>
		/// Loads the SDK module from in_path and keeps its handle for Free; false when it cannot
		/// be loaded.
		/// </summary>
		public unsafe bool Load(string in_path)
		{
			// Freeing first means a second Load releases the earlier module instead of overwriting
			// its handle. If loading fails, the previous module is already gone and _hModule is
			// null.
			Free();
			_hModule = Module1.LoadLibrary(in_path);
			return _hModule != null;
		}

		private void ReleaseOnDispose()
		{
			Free();
		}

		private void ReleaseOnFinalize()
		{
			Free();
		}

		/// <summary>
		/// Both branches call Free, so disposal and the finalizer path release the module the same
		/// way.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Free();
			}
			else
			{
				Free();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Bridges the SDK's native callbacks and managed handlers. Each public delegate type has a
	/// private counterpart that takes raw pointers; that counterpart is the form turned into a
	/// function pointer for the SDK.
	/// </summary>
	public class SLD700SDKCallBack : IDisposable
	{
		private delegate void NofityInitializeCompletionCallBackDelegate(nint in_InitializeCompletionInfo);

		public delegate void NofityInitializeCompletionDelegate(InitializeCompletionInfo in_InitializeCompletionInfo);

		private delegate void NotifyCompletionCallBackDelegate(nint in_PrintCompletionInfo);

		public delegate void NotifyCompletionDelegate(PrintCompletionInfo in_PrintCompletionInfo);

		private delegate void NotifyEventCallBackDelegate(nint in_EventInfo);

		public delegate void NotifyEventDelegate(EventInfo in_EventInfo);

		private delegate void NotifyMaintenanceCompletionCallBackDelegate(nint in_MaintenanceCompletionInfo);

		public delegate void NotifyMaintenanceCompletionDelegate(MaintenanceCompletionInfo in_MaintenanceCompletionInfo);

		private delegate void NotifyPrintCompletionExCallBackDelegate(nint in_pPrintCompletionInfoEx);

		public delegate void NotifyPrintCompletionExDelegate(PrintCompletionInfoEx in_pPrintCompletionInfoEx);

		private delegate void NotifyStateChangeCallBackDelegate(int in_eChangeObject, nint in_pChangeInfo);

		public delegate void NotifyStateChangeDelegate(StateChangeObject in_eChangeObject, object in_pChangeInfo);

		private delegate void OptionalPrintDrawCallBackDelegate(nint in_pOptionalDrawInfo);

		public delegate void OptionalPrintDrawDelegate(OptionalPrintDrawInfo in_pOptionalDrawInfo);

		/// <summary>
		/// Key shared by _sender and _reciever that pairs a public handler type with its receiver;
		/// GetType returns Undefined for any other delegate type.
		/// </summary>
		private enum DelegateType
		{
			Undefined,
			NotifyEvent,
			NotifyCompletion,
			NotifyMaintenanceCompletion,
			NofityInitializeCompletion,
			NotifyPrintCompletionEx,
			OptionalPrintDraw,
			NotifyStateChange
		}

		/// <summary>
		/// Handlers keyed first by printer handle, then by kind. The IntPtr.Zero entry holds
		/// handlers not yet bound to a handle and serves as the fallback in every dispatch.
		/// </summary>
		private readonly IDictionary<IntPtr, IDictionary<DelegateType, Delegate>> _sender = new ConcurrentDictionary<IntPtr, IDictionary<DelegateType, Delegate>>();

		/// <summary>
		/// One receiver per kind, filled by the constructor. Holding them here keeps the delegates
		/// referenced while their function pointers may be in native use, until ClearDelegates
		/// empties the dictionary.
		/// </summary>
		private readonly IDictionary<DelegateType, Delegate> _reciever = new ConcurrentDictionary<DelegateType, Delegate>();

		/// <summary>
		/// Rebinds the whole IntPtr.Zero handler map to in_handle, replacing any map already stored
		/// under in_handle; with nothing under IntPtr.Zero the call does nothing. Afterwards,
		/// callbacks for other handles no longer fall back to these handlers.
		/// </summary>
		internal void DefinitiveRegister(IntPtr in_handle)
		{
			if (_sender.ContainsKey(IntPtr.Zero))
			{
				_sender[in_handle] = _sender[IntPtr.Zero];
				_sender.Remove(IntPtr.Zero);
			}
		}

		/// <summary>
		/// Registers a handler of one of the public delegate types for in_handle (IntPtr.Zero
		/// before the printer handle exists). A null handler registers nothing.
		/// </summary>
		internal void Register(IntPtr in_handle, Delegate in_delegate)
		{
			if (in_delegate != null)
			{
				// A delegate type GetType does not know is stored under Undefined, which no
				// receiver looks up, so it is never invoked.
				SetSender(in_handle, GetType(in_delegate.GetType()), in_delegate);
			}
		}

		/// <summary>
		/// The native function pointer of the receiver for the kind of in_delegate, or
		/// IntPtr.Zero for a null handler, so the SDK calls back only for registered kinds.
		/// </summary>
		internal IntPtr GetCallBack(Delegate in_delegate)
		{
			if (in_delegate == null)
			{
				return IntPtr.Zero;
			}
			// A delegate type GetType does not know maps to Undefined, which has no receiver, so
			// the indexer throws KeyNotFoundException.
			return Marshal.GetFunctionPointerForDelegate(_reciever[GetType(in_delegate.GetType())]);
		}

		/// <summary>
		/// Fills all seven receivers, so GetCallBack works for each public handler type from
		/// construction until ClearDelegates runs.
		/// </summary>
		internal SLD700SDKCallBack()
		{
			_reciever[DelegateType.NotifyEvent] = new NotifyEventCallBackDelegate(NotifyEventCallBack);
			_reciever[DelegateType.NotifyCompletion] = new NotifyCompletionCallBackDelegate(NotifyCompletionCallBack);
			_reciever[DelegateType.NotifyMaintenanceCompletion] = new NotifyMaintenanceCompletionCallBackDelegate(NotifyMaintenanceCompletionCallBack);
			_reciever[DelegateType.NofityInitializeCompletion] = new NofityInitializeCompletionCallBackDelegate(NofityInitializeCompletionCallBack);
			_reciever[DelegateType.NotifyPrintCompletionEx] = new NotifyPrintCompletionExCallBackDelegate(NotifyPrintCompletionExCallBack);
			_reciever[DelegateType.OptionalPrintDraw] = new OptionalPrintDrawCallBackDelegate(OptionalPrintDrawCallBack);
			_reciever[DelegateType.NotifyStateChange] = new NotifyStateChangeCallBackDelegate(NotifyStateChangeCallBack);
		}

		private void ReleaseOnDispose()
		{
			ClearDelegates();
		}

		/// <summary>
		/// Empties each per-handle map and then both dictionaries. Any dispatch after this finds no
		/// handler and its ?.Invoke skips the call, while GetCallBack throws for any non-null
		/// handler.
		/// </summary>
		private void ClearDelegates()
		{
			IEnumerator<IDictionary<DelegateType, Delegate>> enumerator = _sender.Values.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Clear();
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			_sender.Clear();
			_reciever.Clear();
		}

		/// <summary>
		/// Maps a public handler type to its kind by exact type match; the private receiver
		/// delegate types and any other type give Undefined.
		/// </summary>
		private DelegateType GetType(Type in_delegateType)
		{
			if (in_delegateType == typeof(NotifyEventDelegate))
			{
				return DelegateType.NotifyEvent;
			}
			if (in_delegateType == typeof(NotifyCompletionDelegate))
			{
				return DelegateType.NotifyCompletion;
			}
			if (in_delegateType == typeof(NotifyMaintenanceCompletionDelegate))
			{
				return DelegateType.NotifyMaintenanceCompletion;
			}
			if (in_delegateType == typeof(NofityInitializeCompletionDelegate))
			{
				return DelegateType.NofityInitializeCompletion;
			}
			if (in_delegateType == typeof(NotifyPrintCompletionExDelegate))
			{
				return DelegateType.NotifyPrintCompletionEx;
			}
			if (in_delegateType == typeof(OptionalPrintDrawDelegate))
			{
				return DelegateType.OptionalPrintDraw;
			}
			if (in_delegateType == typeof(NotifyStateChangeDelegate))
			{
				return DelegateType.NotifyStateChange;
			}
			return DelegateType.Undefined;
		}

		/// <summary>
		/// Each receiver follows the same steps: wrap the raw pointer, read pPrinterHandle from the
		/// wrapper, look up a handler by that handle with IntPtr.Zero as fallback, and invoke it
		/// only if one was found.
		/// </summary>
		private void NotifyEventCallBack(nint in_EventInfo)
		{
			unsafe
			{
				EventInfo eventInfo = new EventInfo((PSM_EVENTINFO*)(void*)in_EventInfo);
				nint pPrinterHandle = eventInfo.pPrinterHandle;
				to_NotifyEventDelegate(pPrinterHandle, DelegateType.NotifyEvent)?.Invoke(eventInfo);
			}
		}

		private void NotifyCompletionCallBack(nint in_PrintCompletionInfo)
		{
			unsafe
			{
				PrintCompletionInfo printCompletionInfo = new PrintCompletionInfo((PSM_PRINTCOMPLETIONINFO*)(void*)in_PrintCompletionInfo);
				nint pPrinterHandle = printCompletionInfo.pPrinterHandle;
				to_NotifyCompletionDelegate(pPrinterHandle, DelegateType.NotifyCompletion)?.Invoke(printCompletionInfo);
			}
		}

		private void NotifyMaintenanceCompletionCallBack(nint in_MaintenanceCompletionInfo)
		{
			unsafe
			{
				MaintenanceCompletionInfo maintenanceCompletionInfo = new MaintenanceCompletionInfo((PSM_MAINTENANCECOMPLETEINFO*)(void*)in_MaintenanceCompletionInfo);
				nint pPrinterHandle = maintenanceCompletionInfo.pPrinterHandle;
				to_NotifyMaintenanceCompletionDelegate(pPrinterHandle, DelegateType.NotifyMaintenanceCompletion)?.Invoke(maintenanceCompletionInfo);
			}
		}

		private void NofityInitializeCompletionCallBack(nint in_InitializeCompletionInfo)
		{
			unsafe
			{
				InitializeCompletionInfo initializeCompletionInfo = new InitializeCompletionInfo((PSM_INITIALIZECOMPLETEINFO*)(void*)in_InitializeCompletionInfo);
				nint pPrinterHandle = initializeCompletionInfo.pPrinterHandle;
				to_NofityInitializeCompletionDelegate(pPrinterHandle, DelegateType.NofityInitializeCompletion)?.Invoke(initializeCompletionInfo);
			}
		}

		private void NotifyPrintCompletionExCallBack(nint in_pPrintCompletionInfoEx)
		{
			unsafe
			{
				PrintCompletionInfoEx printCompletionInfoEx = new PrintCompletionInfoEx((PSM_PRINTCOMPLETIONINFO_EX*)(void*)in_pPrintCompletionInfoEx);
				nint pPrinterHandle = printCompletionInfoEx.pPrinterHandle;
				to_NotifyPrintCompletionExDelegate(pPrinterHandle, DelegateType.NotifyPrintCompletionEx)?.Invoke(printCompletionInfoEx);
			}
		}

		private void OptionalPrintDrawCallBack(nint in_pOptionalDrawInfo)
		{
			unsafe
			{
				OptionalPrintDrawInfo optionalPrintDrawInfo = new OptionalPrintDrawInfo((PSM_OPTIONAL_PRINT_DRAW_INFO*)(void*)in_pOptionalDrawInfo);
				nint pPrinterHandle = optionalPrintDrawInfo.pPrinterHandle;
				to_OptionalPrintDrawDelegate(pPrinterHandle, DelegateType.OptionalPrintDraw)?.Invoke(optionalPrintDrawInfo);
			}
		}

		/// <summary>
		/// Only the PrinterStatus kind is decoded. For any other kind the handler gets a plain new
		/// object and the lookup uses IntPtr.Zero directly, so only handlers registered under
		/// IntPtr.Zero receive those changes.
		/// </summary>
		private void NotifyStateChangeCallBack(int in_eChangeObject, nint in_pChangeInfo)
		{
			unsafe
			{
				object obj = new object();
				IntPtr handle;
				if (in_eChangeObject == (int)StateChangeObject.PrinterStatus)
				{
					PrinterStateChangeInfo printerStateChangeInfo = new PrinterStateChangeInfo((PSM_PRINTER_STATE_CHANGE_INFO*)(void*)in_pChangeInfo);
					obj = printerStateChangeInfo;
					handle = printerStateChangeInfo.pPrinterHandle;
				}
				else
				{
					handle = IntPtr.Zero;
				}
				to_NotifyStateChangeDelegate(handle, DelegateType.NotifyStateChange)?.Invoke((StateChangeObject)in_eChangeObject, obj);
			}
		}

		private unsafe EventInfo to_EventInfo(IntPtr in_ptr)
		{
			return new EventInfo((PSM_EVENTINFO*)(void*)in_ptr);
		}

		private unsafe PrintCompletionInfo to_PrintCompletionInfo(IntPtr in_ptr)
		{
			return new PrintCompletionInfo((PSM_PRINTCOMPLETIONINFO*)(void*)in_ptr);
		}

		private unsafe MaintenanceCompletionInfo to_MaintenanceCompletionInfo(IntPtr in_ptr)
		{
			return new MaintenanceCompletionInfo((PSM_MAINTENANCECOMPLETEINFO*)(void*)in_ptr);
		}

		private unsafe InitializeCompletionInfo to_InitializeCompletionInfo(IntPtr in_ptr)
		{
			return new InitializeCompletionInfo((PSM_INITIALIZECOMPLETEINFO*)(void*)in_ptr);
		}

		private unsafe PrintCompletionInfoEx to_PrintCompletionInfoEx(IntPtr in_ptr)
		{
			return new PrintCompletionInfoEx((PSM_PRINTCOMPLETIONINFO_EX*)(void*)in_ptr);
		}

		private unsafe OptionalPrintDrawInfo to_OptionalPrintDrawInfo(IntPtr in_ptr)
		{
			return new OptionalPrintDrawInfo((PSM_OPTIONAL_PRINT_DRAW_INFO*)(void*)in_ptr);
		}

		private unsafe PrinterStateChangeInfo to_PrinterStateChangeInfo(IntPtr in_ptr)
		{
			return new PrinterStateChangeInfo((PSM_PRINTER_STATE_CHANGE_INFO*)(void*)in_ptr);
		}

		/// <summary>
		/// Both key checks come before the indexers, so a missing handle or kind yields null
		/// instead of an exception.
		/// </summary>
		private Delegate GetSender(IntPtr in_handle, DelegateType in_type)
		{
			if (_sender.ContainsKey(in_handle) && _sender[in_handle].ContainsKey(in_type))
			{
				return _sender[in_handle][in_type];
			}
			return null;
		}

		/// <summary>
		/// Each to_*Delegate below follows this pattern: the exact handle first, then IntPtr.Zero.
		/// With a handler only under IntPtr.Zero, an event from any printer handle reaches it; once
		/// that handle has its own handler of this kind, the IntPtr.Zero one is no longer used for
		/// that handle.
		/// </summary>
		private NotifyEventDelegate to_NotifyEventDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (NotifyEventDelegate)sender;
		}

		private NotifyCompletionDelegate to_NotifyCompletionDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (NotifyCompletionDelegate)sender;
		}

		private NotifyMaintenanceCompletionDelegate to_NotifyMaintenanceCompletionDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (NotifyMaintenanceCompletionDelegate)sender;
		}

		private NofityInitializeCompletionDelegate to_NofityInitializeCompletionDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (NofityInitializeCompletionDelegate)sender;
		}

		private NotifyPrintCompletionExDelegate to_NotifyPrintCompletionExDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (NotifyPrintCompletionExDelegate)sender;
		}

		private OptionalPrintDrawDelegate to_OptionalPrintDrawDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (OptionalPrintDrawDelegate)sender;
		}

		private NotifyStateChangeDelegate to_NotifyStateChangeDelegate(IntPtr in_handle, DelegateType in_type)
		{
			Delegate sender = GetSender(in_handle, in_type);
			if (sender == null)
			{
				sender = GetSender(IntPtr.Zero, in_type);
			}
			return (NotifyStateChangeDelegate)sender;
		}

		/// <summary>
		/// Creates the per-handle map on first use; registering the same kind twice for one handle
		/// keeps only the later delegate.
		/// </summary>
		private void SetSender(IntPtr in_handle, DelegateType in_type, Delegate in_delegate)
		{
			if (!_sender.ContainsKey(in_handle))
			{
				_sender[in_handle] = new ConcurrentDictionary<DelegateType, Delegate>();
			}
			_sender[in_handle][in_type] = in_delegate;
		}

		/// <summary>
		/// Both branches clear the handler and receiver maps the same way.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ClearDelegates();
			}
			else
			{
				ClearDelegates();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
