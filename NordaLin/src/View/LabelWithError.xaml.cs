/*
 * A label control with two string dependency properties, Text and ErrorText. The error border is
 * visible only while ErrorText has content.
 */
using System.Windows;
using System.Windows.Controls;
using Briririx.DevControl.Common.Misc;

namespace NordaLin.View
{
	/// <summary>
	/// Interaction logic for LabelWithError.xaml
	/// </summary>
	public partial class LabelWithError
	{
		public LabelWithError()
		{
			InitializeComponent();
			// Starts collapsed because ErrorText defaults to null and the change callback fires
			// only when a different value is set.
			border.Visibility = Visibility.Collapsed;
		}

		public static readonly DependencyProperty ErrorTextProp
			= DependencyProperty.Register("ErrorText", typeof (string), typeof(LabelWithError),
							new UIPropertyMetadata((sender, e) => {
								var thiz = (LabelWithError)sender;
								var errTxt = (string)e.NewValue;
								thiz.border.Visibility = errTxt.IsNullOrEmpty()
																? Visibility.Collapsed
																: Visibility.Visible;
							}));

		public string ErrorText
		{
			get { return (string)GetValue(ErrorTextProp); }
			set { SetValue(ErrorTextProp, value); }
		}

		/// <summary>
		/// Text defaults to an empty string, unlike ErrorText, which defaults to null.
		/// </summary>
		public static readonly DependencyProperty TextProp
			= DependencyProperty.Register("Text", typeof(string), typeof(LabelWithError), new PropertyMetadata(string.Empty));

		public string Text
		{
			get { return (string)GetValue(TextProp); }
			set { SetValue(TextProp, value); }
		}
	}
}
