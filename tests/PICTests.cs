/*
 * Drives the managed printer SDK wrapper against one named printer. Settings written through
 * SetData or an extended item are read back through GetData and GetPrintingInfo, and the driver's
 * ranges and profile names are listed. Calls fail with set error codes before a printer is opened
 * or when the driver lacks a function. GetPrinterSpecifies, wrapped by Open, has to come first,
 * since GetData and GetRange return NotInitialized before it. The settings test writes the
 * printer's original settings back in finally.
 */
using System;
using System.Linq;
using PRIVARA.OrderController.PIC;
using Xunit;

namespace OrderController.Tests
{
    public class PICTests : IDisposable
    {
        /// <summary>
        /// Every test opens the printer by this name, and GetData and GetPrintingInfo report it
        /// back.
        /// </summary>
        private const string PrinterName = "SLD700";
        /// <summary>
        /// xunit builds a new class instance per test, so each test gets its own SDK, disposed in
        /// Dispose.
        /// </summary>
        private readonly ManagedPicSDK _sdk = new ManagedPicSDK(InternalVersion.PIC_VERSION_PIC2);

        public void Dispose()
        {
            _sdk.Dispose();
        }

        /// <summary>
        /// Must run before GetData or GetRange, which return NotInitialized until a printer is
        /// opened.
        /// </summary>
        private PrinterSpecifies Open()
        {
            PrinterSpecifies specifies;
            Assert.Equal(Error.NONE, _sdk.GetPrinterSpecifies(out specifies, PrinterName));
            return specifies;
        }

        [Fact]
        public void SettingsAreReadAndWrittenThroughDataInf()
        {
            var specifies = Open();
            Assert.Equal(PrinterType.kPrinterTypePCr, specifies.lPrinterType);
            Assert.Equal(InternalVersion.PIC_VERSION_PIC2, specifies.lExtensionFunction);
            string name = string.Empty;
            // Holds the settings from before the test so that finally can write them back. If this
            // read fails, the assertion throws before try and nothing has been changed.
            DataInf original = null;
            Assert.Equal(Error.NONE, _sdk.GetData(ref name, ref original));
            Assert.Equal(PrinterName, name);
            try
            {
                DataInf data = null;
                _sdk.GetData(ref name, ref data);
                data.stMedia.lValue = Media.PhotoPaperGloss153;
                // bIsSetting marks which items SetData writes. Only media and page are flagged,
                // and the quality check below expects unflagged items to keep their value.
                data.stMedia.bIsSetting = true;
                data.stPage.lValue = Page.PaperSizeInch;
                data.stPage.stPaperSize = new LongSize { width = 1270, height = 1780 };
                data.stPage.bIsSetting = true;
                Assert.Equal(Error.NONE, _sdk.SetData(ref name, data));

                DataInf read = null;
                _sdk.GetData(ref name, ref read);
                Assert.Equal(Media.PhotoPaperGloss153, read.stMedia.lValue);
                Assert.Equal(Page.PaperSizeInch, read.stPage.lValue);
                Assert.Equal(new[] { 1270, 1780 }, new[] { read.stPage.stPaperSize.width, read.stPage.stPaperSize.height });
                Assert.Equal(original.stQuality.lValue, read.stQuality.lValue);

                // The extended items read and write the same settings.
                Data<int> media = null;
                // The extended-item calls report success as ERROR_OK, while the SDK's own calls
                // use NONE or Success.
                Assert.Equal(Error.ERROR_OK, specifies.pExFunctions.GetDataOfExtendedItem(ExItemID.ID_EXTEND_ITEM_MEDIA, ref media));
                Assert.Equal((int)Media.PhotoPaperGloss153, media.nValue);
                media.nValue = (int)Media.PhotoPaperGloss126;
                Assert.Equal(Error.ERROR_OK, specifies.pExFunctions.SetDataOfExtendedItem(ExItemID.ID_EXTEND_ITEM_MEDIA, media));
                // A change made through the extended item reaches the next GetData.
                _sdk.GetData(ref name, ref read);
                Assert.Equal(Media.PhotoPaperGloss126, read.stMedia.lValue);

                // The printing info reflects the media set last, 126, and the width 1270 set
                // through SetData.
                PrintingInf printing = null;
                Assert.Equal(Error.NONE, _sdk.GetPrintingInfo(ref printing));
                Assert.Equal(PrinterName, printing.szPrinterName);
                Assert.Equal(Media.PhotoPaperGloss126, printing.lMedia);
                Assert.Equal(1270, printing.xyPaperSize.width);
                byte[] devMode = null;
                Assert.Equal(Error.NONE, _sdk.GetDevMode(ref devMode));
                Assert.NotEmpty(devMode);
            }
            finally
            {
                // Media and page are flagged again, so the original values of both are written
                // back whatever the test changed.
                original.stMedia.bIsSetting = true;
                original.stPage.bIsSetting = true;
                _sdk.SetData(ref name, original);
            }
        }

        [Fact]
        public void RangesAndProfileNamesAreReadFromTheDriver()
        {
            var specifies = Open();
            RangeInf range = null;
            Assert.Equal(Error.NONE, _sdk.GetRange(ref range));
            // Compared as numbers: Mono hands enum array items to xunit as their underlying ints.
            var media = new[] { (int)Media.PhotoPaperW102, (int)Media.PhotoPaperGloss126, (int)Media.PhotoPaperGloss153 };
            // Range lists are compared in order.
            Assert.Equal(media, range.MediaData.Select(m => (int)m.lValue));
            Assert.Equal(media.Length, range.MediaInf.lDataCount);
            Assert.Equal(new[] { (int)Quality.Low, (int)Quality.Standard, (int)Quality.High }, range.QualityData.Select(q => (int)q.lValue));
            var page = range.PageData.Single(p => p.lValue == Page.PaperSizeInch);
            // Only that the first option is below the third is checked.
            Assert.True(page.uOption.stData.lOption1 < page.uOption.stData.lOption3);
            Assert.Equal(new[] { (int)TrimMode.AutoExpand, (int)TrimMode.OFF }, range.TrimModeData.Select(t => (int)t.lValue));
            Assert.Empty(range.InkData);

            string text;
            Assert.Equal(Error.Success, _sdk.GetString(out text, StringItem.MEDIA, Media.PhotoPaperW102));
            Assert.False(string.IsNullOrEmpty(text));

            // One 24-bit profile per quality, as GetProfilePath picks them by quality.
            StringType[] profiles;
            // Three profile names are expected, all 24-bit and all distinct .icc files, one per
            // quality.
            Assert.Equal(Error.Success, specifies.pExFunctions.GetStringList(out profiles, StringListID.MediaICCProfileNameEx, Media.PhotoPaperW102));
            Assert.Equal(3, profiles.Length);
            Assert.All(profiles, p => Assert.Equal((int)MediaICCProfileID.SupportICCProfileEx_24Bit, p.lValue1));
            Assert.Equal(3, profiles.Select(p => p.pBuffer).Where(b => b.EndsWith(".icc")).Distinct().Count());
        }

        [Fact]
        public void CallsBeforeAPrinterIsOpenedOrWithoutTheDriverFunctionFail()
        {
            string name = string.Empty;
            DataInf data = null;
            // Before Open, the ref arguments come back unchanged: data stays null and the name
            // empty.
            Assert.Equal(Error.NotInitialized, _sdk.GetData(ref name, ref data));
            Assert.Null(data);
            Assert.Equal(string.Empty, name);
            RangeInf range = null;
            Assert.Equal(Error.NotInitialized, _sdk.GetRange(ref range));
            Assert.Null(range);

            PrinterSpecifies specifies;
            // An unknown name gives NotFound and a null result.
            Assert.Equal(Error.NotFound, _sdk.GetPrinterSpecifies(out specifies, "unknown"));
            Assert.Null(specifies);

            // The driver has no GetString among its extended functions.
            specifies = Open();
            var stype = new StringType();
            // GetString reports FunctionNotSupported when the driver lacks it, which
            // IsGetStringSupported shows beforehand.
            Assert.False(specifies.pExFunctions.IsGetStringSupported);
            Assert.Equal(Error.FunctionNotSupported, specifies.pExFunctions.GetString(ref stype, StringID.GetPath, GetPath.Printer));
            StringType[] list;
            // A list the driver has nothing for gives NotFound and a null array.
            Assert.Equal(Error.NotFound, specifies.pExFunctions.GetStringList(out list, StringListID.IccProfile, Media.Plain));
            Assert.Null(list);
        }
    }
}
