using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ValsaTo.Core.Forms.UserControls
{
		/// <summary>
		/// A bindable registry item.
		/// </summary>
		class RegistryBindItem
		{
				/// <summary>
				/// Registory base key.
				/// </summary>
				[Browsable(false)]
				public RegistryKey BaseKey
				{
						get;
						set;
				}

				/// <summary>
				/// Registory name.
				/// </summary>
				public String Name
				{
						get;
						set;
				}

				/// <summary>
				/// Registry type.
				/// </summary>
				[Browsable(false)]
				public String Type
				{
						get;
						set;
				}
		}
}
