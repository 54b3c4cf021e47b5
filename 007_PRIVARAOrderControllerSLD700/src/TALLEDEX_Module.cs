namespace PRIVARA.OrderController.SLD700
{
	public enum BuzzerState
	{
		ON,
		OFF
	}
	public enum CleaningType
	{
		Normal,
		Power
	}
	public enum CompleteObject
	{
		Job,
		Print
	}
	public enum CompleteResult
	{
		Success,
		Cancel,
		Failed
	}
	public enum Completion
	{
		NG,
		OK
	}
	/// <summary>
	/// Event codes the print engine tells apart: a third-party ink cartridge.
	/// </summary>
	public enum EventCode
	{
		ERROR_INK_2ND = 20100
	}
	/// <summary>
	/// Yes/no flags of an event record: the event occurred, the error needs a reset reply.
	/// </summary>
	public enum EventFlag
	{
		SLD_EVENT_Occurred = 1,
		RESET_ERROR = 1
	}
	/// <summary>
	/// What InitializePrinter does; single bits, so they combine.
	/// </summary>
	[System.Flags]
	public enum InitializeFlags
	{
		CHECK_LOCK = 1,
		GET_STATUS = 2
	}
	/// <summary>
	/// Paper-feed adjustment of InfoPF; the stored number passes through as is.
	/// </summary>
	public enum PFValue
	{
	}
	/// <summary>
	/// Members are ordinal positions starting at 0, not minute counts; Minute30 is 4.
	/// </summary>
	public enum EnergySavingTime
	{
		Minute0,
		Minute5,
		Minute10,
		Minute15,
		Minute30,
		Minute60,
		Minute120
	}
	/// <summary>
	/// Negative values are failures and 0 is success. Codes from -100 down are grouped as memory,
	/// print (-200 range) and lock (-1000 range) errors. Values should not change, because callers
	/// may compare them with raw SDK results.
	/// </summary>
	public enum Error
	{
		NoError = 0,
		SLD_NOERROR = NoError,
		ParameterError = -1,
		InvalidPrinter = -2,
		NotOpenPrinter = -3,
		NotClosePrinter = -4,
		NotGetSdkVersion = -5,
		NotUseStatusMonitor = -6,
		NotGetStatus = -7,
		NotGetInformation = -8,
		NotPreparePrint = -9,
		NotCancelPreparePrint = -10,
		NotResetEvent = -11,
		NotSetInformation = -12,
		NotPerformMaintenance = -13,
		RunningMaintenance = -14,
		NotInitialize = -15,
		DifferentStatus = -16,
		NotNeedFirmUpdate = -17,
		NotEnoughInk = -18,
		NotEnoughMaintenanceTank = -19,
		NoPaper = -20,
		Offline = -21,
		ExistJobs = -22,
		Busy = -23,
		AIDOff = -24,
		NotInitInstance = -25,
		NotExitInstance = -26,
		NotEnumPrinters = -27,
		Memory = -100,
		PrintFailedRequest = -200,
		PrintSequenceError = -201,
		PrintFatal = -202,
		LockRejectRequest = -1000,
		LockFileMapping = -1001,
		LockRejectRequestMaintenanceTool = -1002
	}
}
