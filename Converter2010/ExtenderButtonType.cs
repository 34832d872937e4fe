/*
 * Declares the kinds of extender button; Undefined is listed first, so it is the enum's default
 * value.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using log4net;
using Converter2010.Core;
using Converter2010.Utils;
using PresType = Converter2010.Presenter.UiTypeWrappers;

namespace Converter2010
{
	public enum ExtenderButtonType
	{
		Undefined,
		Delete,
		Clear,
		Up,
		Down,
		Rule,
	}
}
