using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using static ValsaTo.Core.Helper;

namespace ValsaTo.Core
{
	/// <summary>
	/// Serialize license
	/// </summary>
	public static class Serializer
	{
		/// <summary>
		/// Serialize the license data
		/// </summary>
		/// <param name="filename">File name</param>
		/// <param name="activationInformation">License information</param>
		public static void SerializeObject(string filename, License.ActivationInformation activationInformation)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(filename));

			Stream writer = File.Open(filename, FileMode.Create);
			BinaryFormatter inputFormat = new BinaryFormatter();
			#pragma warning disable ERP022
			inputFormat.Serialize(writer, activationInformation);
			#pragma warning restore ERP022
			writer.Close();
		}

		/// <summary>
		/// Deserialize the license data
		/// </summary>
		/// <param name="filename">File name</param>
		public static License.ActivationInformation DeSerializeObject(string filename)
		{
			License.ActivationInformation outputData = new License.ActivationInformation();
			try
			{
				//Open the file written above and read values from it.
				if (File.Exists(filename))
				{
					using (Stream reader = File.Open(filename, FileMode.Open, FileAccess.Read))
					{
						BinaryFormatter outputFormat = new BinaryFormatter();
						outputFormat.Binder = new LicenseBinder();
						outputData = (License.ActivationInformation)outputFormat.Deserialize(reader);
						reader.Close();
					}
				}
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				Log.Info("Invalid license file", ex);
			}

			return outputData;
		}

		/// <summary>
		/// Restricts the license file to the license types and plain framework types
		/// </summary>
		private sealed class LicenseBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				string name = new AssemblyName(assemblyName).Name;
				Assembly ownAssembly = typeof(License.ActivationInformation).Assembly;
				Assembly coreLibrary = typeof(string).Assembly;
				Type type = null;
				if (name == ownAssembly.GetName().Name)
				{
					type = ownAssembly.GetType(typeName, false);
				}
				else if (name == coreLibrary.GetName().Name)
				{
					type = coreLibrary.GetType(typeName, false);
				}

				if (type == null || !IsAllowed(type))
				{
					throw new SerializationException("Unexpected type in license file: " + typeName);
				}

				return type;
			}

			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
					return IsAllowed(type.GetElementType());
				if (type.Assembly == typeof(License.ActivationInformation).Assembly)
					return true;
				if (type.IsGenericType)
					return (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>))
						&& type.GetGenericArguments().All(IsAllowed);
				return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
					|| type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(System.Version);
			}
		}
	}
}
