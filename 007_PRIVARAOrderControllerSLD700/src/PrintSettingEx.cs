/*
 * Extended print settings with optional fields. Each nullable value, when set, is written into its
 * own small native buffer and passed by pointer, while a missing value is passed as a null
 * pointer. The class owns one buffer handle per optional field plus the main settings block.
 * Dispose releases them all in a fixed order and continues even if one release throws.
 */
using System;
using System.Runtime.InteropServices;


namespace PRIVARA.OrderController.SLD700
{
    public partial class PrintSettingEx : IUnManagedAccessable, IDisposable
    {
		#region Property

		public UInt32 nInfoType
		{
			get
			{
				return __nInfoType;
			}
			set
			{
				__nInfoType = value;
			}
		}
		private UInt32 __nInfoType;

		public int? pnMedia
		{
			get
			{
				return __pnMedia;
			}
			set
			{
				__pnMedia = value;
			}
		}
		private int? __pnMedia;

		public int? pnColorManagementEx
		{
			get
			{
				return __pnColorManagementEx;
			}
			set
			{
				__pnColorManagementEx = value;
			}
		}
		private int? __pnColorManagementEx;

		public int? pnQualityType
		{
			get
			{
				return __pnQualityType;
			}
			set
			{
				__pnQualityType = value;
			}
		}
		private int? __pnQualityType;

		public int? pnMargins
		{
			get
			{
				return __pnMargins;
			}
			set
			{
				__pnMargins = value;
			}
		}
		private int? __pnMargins;

		public Int32Size pstPaperSize
		{
			get
			{
				return __pstPaperSize;
			}
			set
			{
				__pstPaperSize = value;
			}
		}
		private Int32Size __pstPaperSize;

		public bool? pIsGrayAdjust
		{
			get
			{
				return __pIsGrayAdjust;
			}
			set
			{
				__pIsGrayAdjust = value;
			}
		}
		private bool? __pIsGrayAdjust;

		#endregion

		#region IUnManagedAccessable メンバ

		/// <summary>
		/// Writes the value into the buffer and returns the buffer's address; for an empty nullable
		/// it returns null and leaves the buffer untouched. For example, pnMedia = 3 yields a
		/// pointer to a slot holding 3, and pnMedia = null yields null.
		/// </summary>
		private unsafe Int32* __GetIntPointer(ref Int32? in_obj, IntBufferHandle in_buffer)
		{
			if (in_obj.HasValue)
			{
				*(in_buffer.Ptr) = in_obj.Value;
				return (Int32*)in_buffer.Ptr;
			}

			return null;

		}

		/// <summary>
		/// Same scheme as __GetIntPointer, for bool? values.
		/// </summary>
		private unsafe bool* __GetBooleanPointer(ref bool? in_obj, BoolBufferHandle in_buffer)
		{
			if (in_obj.HasValue)
			{
				*(in_buffer.Ptr) = in_obj.Value;
				return (bool*)in_buffer.Ptr;
			}

			return null;

		}
		#endregion

		#region publicメソッド

		public void ReleaseSettingState()
		{

		}

		#endregion

		#region Dispose周り

		private readonly PrintSettingExHandle _inst;
		private readonly IntBufferHandle _pnMedia;
		private readonly IntBufferHandle _pnColorManagementEx;
		private readonly IntBufferHandle _pnQualityType;
		private readonly IntBufferHandle _pnMargins;
		private readonly SizeBufferHandle _pstPaperSize;
		private readonly BoolBufferHandle _pIsGrayAdjust;

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The nested try/finally releases the field handles in reverse of their declaration
			// order, ending with the main block. If one Dispose throws, every later handle is
			// still released before the exception propagates.
			if (disposing)
			{
				try
				{
					_pIsGrayAdjust.Dispose();
				}
				finally
				{
					try
					{
						_pstPaperSize.Dispose();
					}
					finally
					{
						try
						{
							_pnMargins.Dispose();
						}
						finally
						{
							try
							{
								_pnQualityType.Dispose();
							}
							finally
							{
								try
								{
									_pnColorManagementEx.Dispose();
								}
								finally
								{
									try
									{
										_pnMedia.Dispose();
									}
									finally
									{
										try
										{
											_inst.Dispose();
										}
										finally
										{
											
										}
									}
								}
							}
						}
					}
				}


			}
		}
		#endregion


		#region IDisposable メンバ

		/// <summary>
		/// Frees all buffers, then tells the runtime not to finalize this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);

		}

        #endregion

    }
}
