/*
 * Keeps one periodic nozzle check setting in step with a native block held by an
 * InfoPeriodNozzleHandle. Ptr writes the managed value into the block and returns its address, and
 * Synchronize reads the block back into the property.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
	public class InfoPeriodNozzleCheck : IUnManagedSynchronizable, IDisposable
	{
		#region Property

		public PeriodNozzleCheck ePeriodNozzleCheck
		{
			get
			{
				return __ePeriodNozzleCheck;
			}
			set
			{
				__ePeriodNozzleCheck = value;
			}
		}
		private PeriodNozzleCheck __ePeriodNozzleCheck;

		#endregion

		#region IUnManagedAccessable メンバ

		/// <summary>
		/// Reading Ptr overwrites whatever native code left in the block, so call Synchronize first
		/// to keep that value.
		/// </summary>
		public unsafe virtual void* Ptr
		{
			get
			{
				*(Int32*)_inst.Ptr = (Int32)__ePeriodNozzleCheck;

				return (void*)_inst.Ptr;
			}
		}

		#endregion

		#region Synchronizer 同期先ポインタからの値コピー

		public virtual void Synchronize()
		{
			SynchronizeCore();
		}
		private unsafe void SynchronizeCore()
		{
			PSM_INFO_PERIODNOZZLECHECK* __pData = _inst.Ptr;

			// The value is read as an Int32 at the block's first byte and cast to the enum.
			__ePeriodNozzleCheck = (PeriodNozzleCheck)(*(Int32*)(__pData + 0));
		}

		#endregion

		#region publicメソッド

		public void ReleasePeriodState()
		{

		}

		#endregion

		#region Dispose周り

		private readonly InfoPeriodNozzleHandle _inst;

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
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
		#endregion


		#region IDisposable メンバ

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);

		}

		#endregion
	}
}
