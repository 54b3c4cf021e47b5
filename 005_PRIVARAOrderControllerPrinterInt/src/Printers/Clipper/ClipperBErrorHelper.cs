/*
 * Turns SDK printer events into Printer.ErrorInfo records and turns the user's answer back into
 * the SDK's reply form. All text comes from the INI-format table at ClipperBDef.ErrorTablePath,
 * read through the Win32 GetPrivateProfileString call. The event code is the section name, holding
 * the keys ErrorID, Message1 to Message3, NumberOfButton and ButtonString1 onward, and sections
 * named MACRO_ supply placeholder values. GetButton numbers buttons from 1, and CreateReplyInfo
 * maps numbers 1 to 4 back to ReplyButton values, also reading back as an EventFlag the Option
 * text written by CreateErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using PRIVARA.OrderController.PrinterInterface.Utilities.Location;
using PRIVARA.OrderController.SLD700;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
	class ClipperBErrorHelper
	{
		#region DllImport

		[DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

		#endregion

		#region Methods

		public Tuple<bool, int, ReplyButton> CreateReplyInfo(Printer.ErrorReplyInfo in_info)
		{
			// Enum.Parse accepts the numeric text that CreateErrorInfo stores in Option, so that
			// value round-trips; text that is neither numeric nor an EventFlag name throws.
			var isReset = ((EventFlag)Enum.Parse(typeof(EventFlag), in_info.Option)) == EventFlag.RESET_ERROR;

			switch (in_info.Button)
			{
				case 1:
					return Tuple.Create(isReset, (int)in_info.ErrorID, ReplyButton.EVENTING_OK);

				case 2:
					return Tuple.Create(isReset, (int)in_info.ErrorID, ReplyButton.EVENTING_YES);

				case 3:
					return Tuple.Create(isReset, (int)in_info.ErrorID, ReplyButton.EVENTING_NO);

				case 4:
					return Tuple.Create(isReset, (int)in_info.ErrorID, ReplyButton.EVENTING_OTHER);

				// Only button numbers 1 to 4 have a reply; any other number throws.
				default:
					throw new NotSupportedException(string.Format("Unknown button ID. [{0}]", in_info.Button));
			}
		}

		public Printer.ErrorInfo CreateErrorInfo(EventInfo in_info)
		{
			// A zero FatalErrorCode becomes null rather than a one-element array, and cartridge
			// names are filled only for the third-party ink event.
			return new Printer.ErrorInfo
			       	{
			       		ErrorID = in_info.EventCode,
			       		ErrorSubID = 0,
			       		ErrorLevel = this.GetErrorLevel(in_info.EventCode),
			       		ErrorCode = this.GetErrorCode(in_info.EventCode),
			       		ErrorSubCode = string.Empty,
			       		FatalErrorCode = in_info.FatalErrorCode == 0 ? null : new[] { in_info.FatalErrorCode.ToString() },
			       		Message = this.GetErrorMessage(in_info.EventCode, in_info.EventParameter),
			       		ThirdPartyCartridge = this.GetThirdPartyCartridge(in_info.EventCode, in_info.EventParameter),
			       		Button = this.GetButton(in_info.EventCode),
			       		ButtonFocus = 0,
			       		Occurred = in_info.EventTime,
			       		Option = ((int)in_info.IsResetRequired).ToString()
			       	};
		}

		private bool IsThirdPartyInkError(int in_eventCode)
		{
			return in_eventCode == (int)EventCode.ERROR_INK_2ND;
		}

		private Printer.ErrorLevel GetErrorLevel(int in_eventCode)
		{
			if (this.IsThirdPartyInkError(in_eventCode))
			{
				return this.GetThirdPartyInkErrorLevel();
			}

			// Other events are ranked by code range: below 20000 Attention, 20000 to 29999 Error,
			// 30000 to 39999 FatalError. For example, 25010 gives Error, and codes of 40000 or
			// more also end at Error.
			if (in_eventCode < 20000)
			{
				return Printer.ErrorLevel.Attention;
			}

			if (in_eventCode < 30000)
			{
				return Printer.ErrorLevel.Error;
			}

			if (in_eventCode < 40000)
			{
				return Printer.ErrorLevel.FatalError;
			}

			// In theory, it will not be called.
			return Printer.ErrorLevel.Error;
		}

		private Printer.ErrorLevel GetThirdPartyInkErrorLevel()
		{
			// The level depends on the local subsidiary derived from the UI culture, so the same
			// event yields different levels per region; subsidiaries not listed get
			// ThirdPartyInkError1.
			var subsid = Locale.GetLocalSubsidiary(Thread.CurrentThread.CurrentUICulture);

			switch (subsid)
			{
				case Locale.PRIVARACsicLocalSubsidiaryID.Default:
				case Locale.PRIVARACsicLocalSubsidiaryID.Japan:
				case Locale.PRIVARACsicLocalSubsidiaryID.EAL:
				case Locale.PRIVARACsicLocalSubsidiaryID.EHK:
				case Locale.PRIVARACsicLocalSubsidiaryID.EKL:
					return Printer.ErrorLevel.ThirdPartyInkError1;
				case Locale.PRIVARACsicLocalSubsidiaryID.ECC:
					return Printer.ErrorLevel.ThirdPartyInkError2;
				case Locale.PRIVARACsicLocalSubsidiaryID.Euro:
				case Locale.PRIVARACsicLocalSubsidiaryID.CISMEA:
					return Printer.ErrorLevel.ThirdPartyInkError3;
				default:
					return Printer.ErrorLevel.ThirdPartyInkError1;
			}
		}

		private string GetErrorCode(int in_eventCode)
		{
			// A missing section or key gives an empty string.
			return this.GetPrivateProfileString(in_eventCode.ToString(), "ErrorID", string.Empty, ClipperBDef.ErrorTablePath);
		}

		private IEnumerable<string> GetErrorMessage(int in_eventCode, params int[] in_args)
		{
			var messages = new List<string>();
			// All three message keys are read even when some are absent, and each absent key adds
			// an empty string.
			for (int i = 1; i <= 3; ++i)
			{
				messages.Add(this.GetErrorMessage(in_eventCode, i, in_args));
			}

			// Ordinary events get one string with the three parts separated by two newlines, and
			// empty parts still add their separators; the third-party ink event keeps three
			// separate strings.
			if (!this.IsThirdPartyInkError(in_eventCode))
			{
				// Join messages for class Printer.

				return new[] { string.Join(string.Format("{0}{0}", Environment.NewLine), messages) };
			}

			return messages.ToArray(); // for class Print Assist.
		}

		private string GetErrorMessage(int in_eventCode, int in_messageNo, params int[] in_args)
		{
			var message = this.GetPrivateProfileString(in_eventCode.ToString(), string.Format("Message{0}", in_messageNo), string.Empty, ClipperBDef.ErrorTablePath);
			message = message.Replace(@"\n", Environment.NewLine); // Replace \n string with \r\n.

			// Each argument fills the first placeholder still left, so arguments are used in
			// order; extra arguments change nothing and placeholders without an argument stay.
			// Example: with "Replace $MACRO_INK$" and argument 2, key 2 of section MACRO_INK
			// replaces the whole token.
			foreach (int arg in in_args)
			{
				// replace MACRO macro value.
				int startIndex = message.IndexOf("$MACRO_");
				if (startIndex != -1)
				{
					int secondIndex = message.IndexOf("$", startIndex + 1);
					// The length spans both dollar signs, so Remove drops the whole token and Trim
					// leaves only the section name.
					int length = secondIndex - startIndex + 1;
					string macro = message.Substring(startIndex, length).Trim('$');
					string str = string.Empty;
					// MACRO_NUMBER inserts the argument itself; any other name is used as a table
					// section keyed by the argument's decimal text.
					if (macro == "MACRO_NUMBER")
					{
						str = arg.ToString();
					}
					else
					{
						str = this.GetPrivateProfileString(macro, arg.ToString(), string.Empty, ClipperBDef.ErrorTablePath);
					}
					message = message.Remove(startIndex, length);
					message = message.Insert(startIndex, str.ToString());
				}
			}

			return message.Trim();
		}

		private IEnumerable<string> GetThirdPartyCartridge(int in_eventCode, params int[] in_args)
		{
			// Return only if third party ink cartridge.
			if (this.IsThirdPartyInkError(in_eventCode))
			{
				// The query is lazy, so the table is read each time the result is enumerated; inks
				// without a MACRO_INK entry are left out.
				return in_args.Select(i => this.GetPrivateProfileString("MACRO_INK", i.ToString(), string.Empty, ClipperBDef.ErrorTablePath))
					.Where(s => !string.IsNullOrEmpty(s));
			}

			return null;
		}

		private IEnumerable<Tuple<string, Printer.ErrorReplyAction, int>> GetButton(int in_eventCode)
		{
			// A missing NumberOfButton means one button; a value that is present but not numeric
			// makes int.Parse throw.
			var buttonCount = int.Parse(this.GetPrivateProfileString(in_eventCode.ToString(), "NumberOfButton", "1", ClipperBDef.ErrorTablePath));
			var buttons = new List<Tuple<string, Printer.ErrorReplyAction, int>>(buttonCount);

			for (int i = 1; i <= buttonCount; ++i)
			{
				var title = this.GetPrivateProfileString(in_eventCode.ToString(), string.Format("ButtonString{0}", i), string.Empty, ClipperBDef.ErrorTablePath);
				// Each button gets ErrorReplyAction.Normal and its 1-based index, the number that
				// CreateReplyInfo later receives.
				buttons.Add(Tuple.Create(title, Printer.ErrorReplyAction.Normal, i));
			}
			return buttons;
		}

		#endregion

		#region Helpers

		private string GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpFileName)
		{
			// A value longer than 1023 characters comes back cut to fit the 1024-character buffer;
			// a missing key yields lpDefault.
			var stringBuilder = new StringBuilder(1024);
			ClipperBErrorHelper.GetPrivateProfileString(lpAppName, lpKeyName, lpDefault, stringBuilder, (uint)stringBuilder.Capacity, lpFileName);
			return stringBuilder.ToString();
		}

		#endregion
	}
}
