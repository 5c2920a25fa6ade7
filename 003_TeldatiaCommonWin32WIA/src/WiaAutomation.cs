/*
 * Acquires one image through the WIA common dialog and saves it to a path chosen by an event
 * subscriber. The format, intent, bias and device-selection settings live in fields that the
 * constructor sets and the properties change, and GetImageFromUI passes them to ShowAcquireImage.
 * After an image is acquired, the ImageFileName event gets the extension matching the format, and
 * the handler returns a path or sets Skip. Any failure is shown in a message box and reported as
 * false.
 */
using System;
using System.Windows.Forms;

namespace Teldatia.Common.Win32.WIA {
	public class WiaAutomation {
		public delegate void ImageFileNameDelegate(Object sender, FileNameEventArgs args);

		/// <summary>
		/// Backing delegate for ImageFileName; add and remove update it under lock(this).
		/// </summary>
		private ImageFileNameDelegate ImageFileNameEvent;

		protected string _imageFormat;

		protected ImageIntent _imageIntent;

		protected ImageBias _imageBias;

		protected bool _alwaysSelectDevice;

		public event ImageFileNameDelegate ImageFileName {
			add {
				lock(this) {
					ImageFileNameEvent = (ImageFileNameDelegate) Delegate.Combine(ImageFileNameEvent, value);
				}
			}
			remove {
				lock(this) {
					ImageFileNameEvent = (ImageFileNameDelegate) Delegate.Remove(ImageFileNameEvent, value);
				}
			}
		}

		public static bool Available {
			get {
				// check for xp
				OperatingSystem os = Environment.OSVersion;
				// Version 6 or later passes; 5.1 with a non-empty ServicePack passes, while 5.0,
				// or 5.1 with an empty ServicePack, fails.
				if (os.Version.Major >= 6) {
					return true;
				}
				if ((os.Version.Major == 5) && (os.Version.Minor > 0) && os.ServicePack.Length > 0) {
					return true;
				}
				return false;
			}
		}

		public WiaAutomation() {
			_imageFormat = ImageFormats.JPEG;
			_imageIntent = ImageIntent.ColorIntent;
			_imageBias = ImageBias.MinSize;
			_alwaysSelectDevice = true;
		}

		public class ImageFormats {
			public const string BMP = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";
			public const string PNG = "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}";
			public const string GIF = "{B96B3CB0-0728-11D3-9D7B-0000F81EF32E}";
			public const string JPEG = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";
			public const string TIFF = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";

			protected ImageFormats() {
			}

			/// <summary>
			/// Matching is ordinal and exact, so a lowercase GUID or an unknown format yields an
			/// empty string; a null format throws on Equals.
			/// </summary>
			public static string GetExtension(string format) {
				string extension = "";
				if (format.Equals(BMP)) {
					extension = ".BMP";
				} else if (format.Equals(PNG)) {
					extension = ".PNG";
				} else if (format.Equals(GIF)) {
					extension = ".GIF";
				} else if (format.Equals(JPEG)) {
					extension = ".JPG";
				} else if (format.Equals(TIFF)) {
					extension = ".TIF";
				}
				return extension;
			}
		}

		public class FileNameEventArgs : EventArgs {

			protected string _imageFileName;

			protected string _extension;

			protected bool _skip;

			/// <summary>
			/// An empty name and Skip false mean a handler that sets nothing causes no save.
			/// </summary>
			public FileNameEventArgs(string extension) {
				_extension = extension;
				_imageFileName = "";
				_skip = false;
			}

			public string ImageFileName {
				get {
					return _imageFileName;
				}
				set {
					_imageFileName = value;
				}
			}

			public string ImageExentension {
				get {
					return _extension;
				}
			}

			public bool Skip {
				get {
					return _skip;
				}
				set {
					_skip = value;
				}
			}

		}

		/// <summary>
		/// Returns true whenever an image was acquired, even if it was not saved; returns false on
		/// cancel (null image) or on any exception.
		/// </summary>
		public bool GetImageFromUI() {
			try {
				WIALib.ICommonDialog wiaCommonDialog = new WIALib.CommonDialogClass();
				// Show sample acquire image UI
				WIALib.IImageFile wiaImageFile = wiaCommonDialog.ShowAcquireImage(WIALib.WiaDeviceType.UnspecifiedDeviceType, (int) _imageIntent,
					(int) _imageBias, _imageFormat, _alwaysSelectDevice, true, false);
				if (wiaImageFile != null) {
					if (ImageFileNameEvent == null) {
						// This throw is caught below, so the acquired image is discarded and the
						// user sees the error box.
						throw new ArgumentNullException("ImageFileName", "No client for event");
					}
					// Build an object for the event
					FileNameEventArgs e = new FileNameEventArgs(ImageFormats.GetExtension(_imageFormat));
					// Call the client to determine the path for saving the image
					ImageFileNameEvent(this, e);
					// Saving needs both a non-empty path and Skip left false.
					if (e.ImageFileName.Length > 0 && !e.Skip) {
						wiaImageFile.SaveFile(e.ImageFileName);
					}
					return true;
				}
				return false;
			} catch (Exception ex) {
				// Exceptions from the dialog, the handler and SaveFile all end here.
				MessageBox.Show(String.Format("Beim Import ist folgendes Problem aufgetreten:\n\n{0}\n\nDer Import wurde abgebrochen", ex.Message), "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		public string ImageFormat {
			get {
				return _imageFormat;
			}
			set {
				_imageFormat = value;
			}
		}

		public ImageIntent ImageIntent {
			get {
				return _imageIntent;
			}
			set {
				_imageIntent = value;
			}
		}

		public ImageBias ImageBias {
			get {
				return _imageBias;
			}
			set {
				_imageBias = value;
			}
		}

		public bool AlwaysSelectDevice {
			get {
				return _alwaysSelectDevice;
			}
			set {
				_alwaysSelectDevice = value;
			}
		}

	}

	/// <summary>
	/// Cast to int and passed as the intent argument of ShowAcquireImage.
	/// </summary>
	public enum ImageIntent {
		UnspecifiedIntent = 0,
		ColorIntent = 1,
		GrayscaleIntent = 2,
		TextIntent = 4
	}

	/// <summary>
	/// Cast to int and passed as the bias argument of ShowAcquireImage.
	/// </summary>
	public enum ImageBias {
		MaxQuality = 131072,
		MinSize = 65536
	}

}
