// Stand-in for the media control library (PRIVARA.OrderController.Media.MediaCtrl) that 004's
// JobInput uses to eject the cards and discs an order was read from. It asks Windows to eject the
// volume (lock, dismount, allow removal, eject); where that cannot be done it reports failure.
namespace PRIVARA.OrderController.Media
{
    using System;
    using System.Runtime.InteropServices;

    public class MediaCtrl
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ_WRITE = 0x3;
        private const uint OPEN_EXISTING = 3;
        private const uint FSCTL_LOCK_VOLUME = 0x00090018;
        private const uint FSCTL_DISMOUNT_VOLUME = 0x00090020;
        private const uint IOCTL_STORAGE_MEDIA_REMOVAL = 0x002D4804;
        private const uint IOCTL_STORAGE_EJECT_MEDIA = 0x002D4808;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFile(string name, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr device, uint code, byte[] input, int inputSize, IntPtr output, int outputSize, out int returned, IntPtr overlapped);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary> Ejects the volume of a drive letter; true when it was ejected. </summary>
        public bool EjectVolume(char in_driveLetter)
        {
            try
            {
                IntPtr volume = CreateFile(string.Format(@"\\.\{0}:", in_driveLetter), GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (volume == IntPtr.Zero || volume == new IntPtr(-1))
                {
                    return false;
                }
                try
                {
                    int returned;
                    return DeviceIoControl(volume, FSCTL_LOCK_VOLUME, null, 0, IntPtr.Zero, 0, out returned, IntPtr.Zero)
                        && DeviceIoControl(volume, FSCTL_DISMOUNT_VOLUME, null, 0, IntPtr.Zero, 0, out returned, IntPtr.Zero)
                        && DeviceIoControl(volume, IOCTL_STORAGE_MEDIA_REMOVAL, new byte[] { 0 }, 1, IntPtr.Zero, 0, out returned, IntPtr.Zero)
                        && DeviceIoControl(volume, IOCTL_STORAGE_EJECT_MEDIA, null, 0, IntPtr.Zero, 0, out returned, IntPtr.Zero);
                }
                finally
                {
                    CloseHandle(volume);
                }
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
