using System;
using System.IO;
using System.Xml.Serialization;

namespace ValsaTo.Core.Forms.UserControls
{
		/// <summary>
		/// Plain settable properties with no validation; unset strings stay null and Size stays
		/// zero.
		/// </summary>
		class CleanupResultInfo
		{
				/// <summary>
				/// Path of the deleted file or registry.
				/// </summary>
				public String Path
				{
						get;
						set;
				}

				/// <summary>
				/// Result of the deleting.
				/// </summary>
				public String Result
				{
						get;
						set;
				}

				/// <summary>
				/// File type.
				/// </summary>
				public String Type
				{
						get;
						set;
				}

				/// <summary>
				/// Size of the file.
				/// </summary> 
				public Int64 Size
				{
						// Int64 so sizes beyond 2 GB fit without overflow.
						get;
						set;
				}

				/// <summary>
				/// Files contained in this folder.
				/// </summary>
				public String Files
				{
						// A single string, so several contained files must share this one value.
						get;
						set;
				}
		}
}
