/*
 * Backs a modal message box. The constructor turns the image type into an icon path and defaults
 * Result to Cancel, so closing the window without a button still gives Cancel. Each command
 * records its button in Result and closes. Callers such as DisplayUserMessage read Result after
 * ShowDialog returns.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using MiraTia.Utils;

namespace MiraTia.Login.ViewModels
{
	public class UserMessageBoxViewModel : Screen
	{
		public UserMessageBoxViewModel(UserImageType imageType, String capture, String message)
		{
			SetMessageIcon(imageType);
			Message = message;
			// Capture holds the window caption passed by callers.
			Capture = capture;
			Image_Type = imageType;
			Result = MessageBoxResult.Cancel;
			AppIcon = ResourcesUtils.AppIcon;
		}

		public String Capture { get; set; }
		public String Message { get; set; }
		public String MessageIcon { get; set; }
		/// <summary>
		/// Read by the caller after the dialog closes.
		/// </summary>
		public MessageBoxResult Result { get; set; }

		private UserImageType _image_Type;

		public UserImageType Image_Type
		{
			get { return _image_Type; }
			set
			{
				_image_Type = value;
				NotifyOfPropertyChange(() => Image_Type);
			}
		}

		private ImageSource _AppIcon;

		public ImageSource AppIcon
		{
			get { return _AppIcon; }
			set
			{
				_AppIcon = value;
				NotifyOfPropertyChange(() => AppIcon);
			}
		}

		public void CancelCommand()
		{
			Result = MessageBoxResult.Cancel;
			TryClose();
		}

		/// <summary>
		/// Behaves the same as CancelCommand; both report Cancel.
		/// </summary>
		public void CancelYesNoCommand()
		{
			Result = MessageBoxResult.Cancel;
			TryClose();
		}

		public void OKCommand()
		{
			Result = MessageBoxResult.OK;
			TryClose();
		}

		public void YesCommand()
		{
			Result = MessageBoxResult.Yes;
			TryClose();
		}

		public void NoCommand()
		{
			Result = MessageBoxResult.No;
			TryClose();
		}

		/// <summary>
		/// Groups the types into five image files. Any type not listed leaves MessageIcon null, so
		/// no icon path is set.
		/// </summary>
		private void SetMessageIcon(UserImageType imageType)
		{
			switch (imageType)
			{
				default:
					return;
				case UserImageType.ImageError:
					MessageIcon = "Images/status_icon_error.png";
					return;
				case UserImageType.ImageWarning:
				case UserImageType.ImageInformation:
				case UserImageType.ImageQueryOkCancelWarning:
				case UserImageType.ImageQueryYesNoWarning:
					MessageIcon = "Images/status_icon_warning.png";
					return;
				case UserImageType.ImageQueryOkCancel:
				case UserImageType.ImageQueryYesNo:
				case UserImageType.ImageQueryYesNoCancel:
					MessageIcon = "Images/ic_query.png";
					return;
				case UserImageType.ImageQueryOkCancelSuccess:
				case UserImageType.ImageQueryYesNoSuccess:
				case UserImageType.ImageSuccess:
					MessageIcon = "Images/ic_success.png";
					return;
				case UserImageType.ImageFailure:
					MessageIcon = "Images/ic_failure.png";
					return;
			}
		}
	}
}
