using System;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using static ValsaTo.Core.Helper;
using static ValsaTo.Core.Stats;

#pragma warning disable ERP003 // Value never used

namespace ValsaTo.Core
{
	#pragma warning disable S1541 // Methods and properties should not be too complex
	#pragma warning disable ERP011 // Value not validated
	[StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100C3ABAA7C4BD59CC81FCC5815A87D7C18840700A0ED7E264AB2D9CF375BDB8D489A2E742F13B1B3B22E19C2C310A8DC52C963197D82EA2B4F7E44E7DCACA493C7894054E719CDBECEAF0B427FD990157F8CEFBC51BF5D5317EB190354729E0F2BEC2A4D3B4A7553C15EA319AF1A9E730D814F65F0BF077388960EFDBD130DD0C3")]
	public static class ModifyFileSystem
	{
		#region Delete

		/// <summary>
		/// Clears the directory, shredding the files if secure deletion is enabled
		/// </summary>
		/// <param name="directory">Путь к папке для очистки</param>
		/// <param name="recursive">Рекурсивный обход подпапок</param>
		/// <param name="directoryRootDelete">If true root directory will delete</param>
		public static bool ClearDirectory(string directory, bool recursive = true, bool directoryRootDelete = true)
		{
			bool isSecureDelete = VelroTro.Modify.SecureDelete;
			bool result = false;
			if (isSecureDelete)
			{
				result = ClearDirectorySecurely(directory, recursive, directoryRootDelete);
			}
			else
			{
				result = ClearDirectorySimple(directory, recursive, directoryRootDelete);
			}

			return result;
		}

		/// <summary>
		/// Clears the directory from files and subdirectories on a single thread
		/// </summary>
		/// <param name="directory">Folder to clear</param>
		/// <param name="recursive">Recursive walk subdirectories</param>
		/// <param name="directoryRootDelete">If true root directory will delete</param>
		#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
		private static bool ClearDirectorySimple(string directory, bool recursive = true, bool directoryRootDelete = true)
		{
			bool result = false;
			try
			{
				if (string.IsNullOrEmpty(directory))
					return false;

				if (!Directory.Exists(directory))
					return false;

				string[] subDirectories = Directory.GetDirectories(directory);

				string[] filenames = Directory.GetFiles(directory);
				#pragma warning disable ERP012
				foreach (string filename in filenames)
				{
					DeleteOrMarkFile(filename);
				}

				if (recursive)
				{
					for (int i = 0; i < subDirectories.Length; i++)
					{
						DirectoryInfo subDirectoryInfo = new DirectoryInfo(subDirectories[i]);
						try
						{
							ClearDirectorySimple(subDirectoryInfo.FullName);
						}
						catch (IOException exception)
						{
							Log.Info($"Subdirectory {subDirectories[i]} in folder {directory} is not accesible", exception);
						}
					}
				}

				if (directoryRootDelete)
				{
					TryDeleteDirectory(directory);
				}

				result = true;
			}
			catch (DirectoryNotFoundException)
			{
				result = false;
			}
			catch (UnauthorizedAccessException)
			{
				result = false;
			}
			catch (IOException)
			{
				result = false;
			}
			catch (Exception exception)
			{
				Log.Error(LogMessages.UnknownException, exception);
				result = false;
			}

			return result;
		}

		private static void TryDeleteDirectory(string directory)
		{
			#pragma warning disable ERP022
			if (Directory.GetDirectories(directory).Length == 0)
			#pragma warning restore ERP022
			{
				#pragma warning disable ERP022
				DirectoryInfo info = new DirectoryInfo(directory);
				if (info.GetFiles().Length == 0)
				#pragma warning restore ERP022
				{
					try
					{
						#pragma warning disable ERP022
						info.Delete(true);
						#pragma warning restore ERP022
					}
					catch (IOException)
					{
						Log.Info($"Folder {directory} access denided while deleting.");
					}
				}
			}
		}

		static bool ClearDirectorySecurely(string directory, bool recursive = true, bool directoryRootDelete = true)
		{
			bool result = false;
			try
			{
				if (string.IsNullOrEmpty(directory))
					return false;

				if (!Directory.Exists(directory))
					return false;

				string[] subDirectories = Directory.GetDirectories(directory);

				string[] filenames = Directory.GetFiles(directory);
				#pragma warning disable ERP012
				foreach (string filename in filenames)
				{
					DeleteFileWithShredding(filename);
				}

				if (recursive)
				{
					for (int i = 0; i < subDirectories.Length; i++)
					{
						DirectoryInfo subDirectoryInfo = new DirectoryInfo(subDirectories[i]);
						try
						{
							ClearDirectorySecurely(subDirectoryInfo.FullName);
						}
						catch (IOException exception)
						{
							Log.Info($"Subdirectory {subDirectories[i]} in folder {directory} is not accesible", exception);
						}
					}
				}

				if (directoryRootDelete)
				{
					TryDeleteDirectory(directory);
				}
				result = true;
			}
			catch (UnauthorizedAccessException)
			{
				result = false;
			}
			catch (IOException)
			{
				result = false;
			}
			catch (Exception exception)
			{
				Log.Error(LogMessages.UnknownException, exception);
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Deletes files by a non-full name.
		/// </summary>
		/// <param name="directory">Folder to search</param>
		/// <param name="filenames">File names to remove from a folder</param>
		public static bool DeleteFilesInDirectory(string directory, params string[] filenames)
		{
			bool isSecureDelete = VelroTro.Modify.SecureDelete;
			bool result = false;
			if (isSecureDelete)
			{
				result = DeleteFilesInDirectorySecurely(directory, filenames);
			}
			else
			{
				result = DeleteFilesInDirectorySimple(directory, filenames);
			}
			#pragma warning restore ERP012
			return result;
		}

		/// <summary>
		/// Deletes files by a non-full name.
		/// </summary>
		/// <param name="directory">Folder to search</param>
		/// <param name="filenames">File names to remove from a folder</param>
		private static bool DeleteFilesInDirectorySimple(string directory, params string[] filenames)
		{
			bool result = false;
			try
			{
				if (!Directory.Exists(directory))
					return false;
				foreach (string filename in filenames)
				{
					#pragma warning disable ERP012
					foreach (var filePath in Directory.GetFiles(directory).Where(p => Path.GetFileName(p).Contains(filename)))
					{
						#pragma warning restore ERP012
						DeleteOrMarkFile(filePath);
						#pragma warning disable ERP012
					}
					#pragma warning restore ERP012
				}

				result = true;
			}
			catch (Exception exception)
			{
				result = false;
				Log.Error(LogMessages.UnknownException, exception);
			}
			#pragma warning restore ERP022
			return result;
		}

		/// <summary>
		/// Deletes files by a non-full name.
		/// A safe more long clean
		/// </summary>
		/// <param name="directory">Folder to search</param>
		/// <param name="filenames">File names to remove from a folder</param>
		static bool DeleteFilesInDirectorySecurely(string directory, params string[] filenames)
		{
			bool result = false;
			try
			{
				if (!Directory.Exists(directory))
					return false;
				foreach (string filename in filenames)
				{
					foreach (var filePath in Directory.GetFiles(directory).Where(p => Path.GetFileName(p).Contains(filename)))
					{
						DeleteFileWithShredding(filePath);
					}
				}

				result = true;
			}
			catch (Exception exception)
			{
				result = false;
				Log.Error(LogMessages.UnknownException, exception);
			}
			#pragma warning restore ERP022
			return result;
		}
		#endregion  Delete

		/// <summary>
		/// Clears the directory from the files and the subdirectories except those directories that are in the exceptions
		/// </summary>
		/// <param name="directory">Folder to clear</param>
		/// <param name="recursive">Recursive walk subdirectories</param>
		/// <param name="namesToExclude">List of folders to exclude</param>
		public static bool ClearDirectoryWithExclusions(string directory, bool recursive = true, params string[] namesToExclude)
		{
			bool isSecureDelete = VelroTro.Modify.SecureDelete;
			bool result = false;
			try
			{
				if (!Directory.Exists(directory))
					return false;

				string[] subDirectories = Directory.GetDirectories(directory);

				#pragma warning disable ERP012
				if (isSecureDelete)
				{
					#pragma warning disable ERP012
					foreach (var filename in Directory.GetFiles(directory))
					{
						if (!namesToExclude.Any(n => filename.Contains(n)))
						{
							DeleteFileWithShredding(filename);
						}
					}
#pragma warning restore ERP012
				}
				else
				{
					#pragma warning disable ERP012
					foreach (var filename in Directory.GetFiles(directory))
					{
						if (!namesToExclude.Any(n => filename.Contains(n)))
						{
							DeleteOrMarkFile(filename);
						}
					}
					#pragma warning restore ERP012
				}
#pragma warning restore ERP012
				if (recursive)
				{
					for (int i = 0; i < subDirectories.Length; i++)
					{
						DirectoryInfo subDirectoryInfo = new DirectoryInfo(subDirectories[i]);

						try
						{
							ClearDirectoryWithExclusions(subDirectoryInfo.FullName, true, namesToExclude);
						}
						catch (IOException exception)
						{
							Log.Error($"Some subdirectory in folder {directory} is not accesible", exception);
						}
					}
				}

				TryDeleteDirectory(directory);

				result = true;
			}
			catch (Exception exception)
			{
				result = false;
				Log.Error(LogMessages.UnknownException, exception);
			}
			#pragma warning restore ERP022

			return result;
		}

		/// <summary>
		/// Deletes the file or sets attribute marked for delete if access denided
		/// </summary>
		/// <param name="filePath">File for deleting</param>
		private static void DeleteOrMarkFile(string filePath)
		{
			try
			{
				if (FilesWork.FilesUserChoosesToSave.Contains(filePath))
				{
					return;
				}

				#pragma warning disable ERP022
				if (File.Exists(filePath))
				{
					#pragma warning restore ERP022
					FilesWork.SaveNameAndSize(filePath);

					if (VelroTro.Modify.CleanState == CleaningState.Clean)
					{
						#pragma warning disable ERP022
						File.Delete(filePath);
						#pragma warning restore ERP022
					}

					FilesWork.AddDeletedIfNew();
				}
			}
			catch (UnauthorizedAccessException)
			{
				MarkFileToDelete(filePath);
			}
			catch (IOException)
			{
				MarkFileToDelete(filePath);
			}
			catch (Exception exception)
			{
				Log.Error(LogMessages.UnknownException, exception);
			}
		}

		/// <summary>
		/// Deletes the file with a safe shredding algorithm
		/// </summary>
		/// <param name="filePath">File for deleting</param>
		private static void DeleteFileWithShredding(string filePath)
		{
			if (FilesWork.FilesUserChoosesToSave.Contains(filePath))
			{
				return;
			}

			ShredderAlgorithm shredder = new ShredderAlgorithm(filePath);

			FilesWork.SaveNameAndSize(filePath);

			try
			{
				#pragma warning disable ERP020
				// An analysis only lists the file: DeleteOrMarkFile deletes nothing then.
				if (VelroTro.Modify.CleanState == CleaningState.Clean && shredder.Shred(filePath) == Enums.ShredderResult.Success)
				{
					#pragma warning restore ERP020
					FilesWork.AddDeletedIfNew();
				}
				else
				{
					DeleteOrMarkFile(filePath);
				}
			}
			catch (Exception exception)
			{
				Log.Error("Shreder delete exception", exception);
				FilesWork.AddNotDeletedIfNew();
			}
		}

		public static void DeleteFile(string filePath)
		{
			if (FilesWork.FilesUserChoosesToSave.Contains(filePath))
			{
				return;
			}
			if (File.Exists(filePath))
			{
				#pragma warning disable ERP022
				if (VelroTro.Modify.SecureDelete)
				{
					DeleteFileWithShredding(filePath);
				}

				else
				{
					DeleteOrMarkFile(filePath);
				}
			}
			#pragma warning restore ERP022
		}

		/// <summary>
		/// Marks file for Delete on reboot
		/// </summary>
		/// <param name="filePath">File path that is causing a mark</param>
		private static void MarkFileToDelete(string filePath)
		{
			if (FilesWork.FilesUserChoosesToSave.Contains(filePath))
			{
				return;
			}
			#pragma warning disable ERP022
			Routines.MarkFileToDeleteOnReboot(filePath);

			#pragma warning disable ERP022
			if (!FilesWork.InfoMarkedFiles.Any(f => f.Path == filePath))
			{
				FilesWork.AddTempItem(FilesWork.InfoMarkedFiles);
				#pragma warning disable ERP022
				FilesWork.TotalSizeMarkedFiles.Bytes += FilesWork.FileInfoTemp.Size.Bytes;
				#pragma warning restore ERP022
			}
			#pragma warning restore ERP022
			#pragma warning restore ERP022
		}

		/// <summary>
		/// Calculates the total folder size
		/// </summary>
		/// <param name="path">Folder path</param>
		public static long GetDirectorySize(string path)
		{
			long sizeInBytes = 0;

			try
			{
				string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
				for (int i = 0; i < files.Length; i++)
				{
					FileInfo info = new FileInfo(files[i]);
					sizeInBytes += info.Length;
				}
			}
			catch (UnauthorizedAccessException)
			{
				sizeInBytes = -1;
			}
			catch (DirectoryNotFoundException)
			{
				sizeInBytes = -1;
			}
			catch (PathTooLongException)
			{
				sizeInBytes = -1;
			}
			catch (IOException)
			{
				sizeInBytes = -1;
			}
			catch (Exception exception)
			{
				Log.Error(LogMessages.UnknownException, exception);
			}

			return sizeInBytes;
		}

		/// <summary>
		/// Returns true if the file has an attribute "Only read"
		/// </summary>
		/// <param name="fileInfo">File to check</param>
		/// <returns>True if the file is read-only</returns>
		public static bool IsFileReadonly(FileInfo fileInfo)
		{
			if (FileAttributes.ReadOnly == fileInfo.Attributes || fileInfo.IsReadOnly)
			{
				return true;
			}

			return false;
		}
	}
	#pragma warning restore S1541 // Methods and properties should not be too complex
	#pragma warning restore ERP011 // Value not validated
}
