// Stand-in for WIALib, the interop of the Windows Image Acquisition library: no scanner or camera
// is attached here, so the acquire dialog hands back a blank white image instead of a device's.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace WIALib
{
	public enum WiaDeviceType {
		UnspecifiedDeviceType = 0,
		ScannerDeviceType = 1,
		CameraDeviceType = 2,
		VideoDeviceType = 3
	}

	public interface IImageFile {
		void SaveFile(string fileName);
	}

	public interface ICommonDialog {
		IImageFile ShowAcquireImage(WiaDeviceType deviceType, int intent, int bias, string formatID,
			bool alwaysSelectDevice, bool useCommonUI, bool cancelError);
	}

	public class CommonDialogClass : ICommonDialog {
		public IImageFile ShowAcquireImage(WiaDeviceType deviceType, int intent, int bias, string formatID,
			bool alwaysSelectDevice, bool useCommonUI, bool cancelError) {
			return new ImageFile(formatID);
		}
	}

	internal class ImageFile : IImageFile {
		private string _formatID;

		internal ImageFile(string formatID) {
			_formatID = formatID;
		}

		/// <summary>
		/// Writes the image in the format whose GUID the dialog was asked for.
		/// </summary>
		public void SaveFile(string fileName) {
			using (Bitmap bitmap = new Bitmap(100, 100)) {
				using (Graphics graphics = Graphics.FromImage(bitmap)) {
					graphics.Clear(Color.White);
				}
				bitmap.Save(fileName, new ImageFormat(new Guid(_formatID)));
			}
		}
	}
}
