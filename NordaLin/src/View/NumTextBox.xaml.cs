/*
 * A TextBox that takes only the characters 0–9. Typed or pasted text holding anything else is
 * rejected, pasted non-text data is refused, an empty box becomes "0" when focus leaves, and the
 * validation error template is removed.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Briririx.DevControl.Common.Misc;

namespace NordaLin.View
{
	public class NumTextBox : TextBox
	{
		/// <summary>
		/// Matches any non-digit, so "12a" is rejected as a whole; empty text has no match and
		/// passes.
		/// </summary>
		private static readonly Regex _regexDisallowed = new Regex("[^0-9]+");

	    public NumTextBox()
		{
			DataObject.AddPastingHandler(this, OnPasting);
			Validation.SetErrorTemplate(this, null);
		}

		private static void OnPasting(object sender, DataObjectPastingEventArgs e)
		{
			if (e.DataObject.GetDataPresent(typeof(string)))
			{
				var clipboard = e.DataObject.GetData(typeof(string));
				if (!IsTextAllowed((string)clipboard))
				{
					e.CancelCommand();
				}
			}
			else
			{
				e.CancelCommand();
			}
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
            if(Text.IsNullOrEmpty())
			{
				Text = "0";
            }
			base.OnLostFocus(e);
		}

		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			base.OnPreviewTextInput(e);
			e.Handled = !IsTextAllowed(e.Text);
		}

		private static bool IsTextAllowed(string text)
		{
			return !_regexDisallowed.IsMatch(text);
		}
	}
}
