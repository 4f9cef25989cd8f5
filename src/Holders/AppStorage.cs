using System;
using System.Linq;
using System.IO;
using System.Reflection;
using ElbeTor.Utils;

namespace Holders
{
	/// <summary>
	/// Provides access to the folders for placing user application data.
	/// </summary>
	internal class AppStorage
	{
		static AppStorage()
		{
			// For example, Name "App" and Version "1.2" give LocalApplicationData\App\1.2.
			DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationInfo.Name, ApplicationInfo.Version);

			if (!Directory.Exists(DataFolder))
			{
				// A failed create is ignored so that type initialization never throws; DataFolder
				// is still set, and later calls can retry creation.
				try
				{
					var directory = Directory.CreateDirectory(DataFolder); //Creates directory
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Folder location in which user data is stored by default 
		///  Default:: <see cref="Environment.SpecialFolder.LocalApplicationData"/>/(<see cref="AssemblyName.Name"/>/<see cref="AssemblyName.Version"/>)
		/// </summary>
		public static string DataFolder { get; private set; }

		/// <summary>
		/// Gets <see cref="DataFolder"/>, creating it if <paramref name="createPath"/> is true.
		/// </summary>
		public static DirectoryInfo GetDataFolder(bool createPath = true)
		{
			// DataFolder may still be missing if the static constructor could not create it.
			return GetOrCreateFolder(DataFolder, createPath);
		}

		/// <summary>
		/// Gets a folder inside <see cref="DataFolder"/>
		/// </summary>
		/// <param name="folderName">Name of the folder inside <see cref="DataFolder"/>.</param>
		/// <param name="createPath">Indicates if folder will be created (if it does not already exists).</param>
		/// <returns>Empty DirectoryInfo if folder does not exists and <paramref name="createPath"/> is false.</returns>
		public static DirectoryInfo GetFolder(string folderName, bool createPath = true)
		{
			// ResolvePath runs outside GetOrCreateFolder's try, so a null folderName throws here
			// instead of returning DirectoryInfoHolder.Value. It is passed false so that only
			// createPath decides creation.
			return GetOrCreateFolder(ResolvePath(folderName, false), createPath);
		}

		/// <summary>
		/// Gets user folder from path
		/// </summary>
		/// <param name="folderPath">Path of folder to create (if it does not already exists).</param>
		/// <param name="createPath">Indicates if folder will be created (if it does not already exists).</param>
		/// <returns>Empty DirectoryInfo if path is null or empty or folder[path] does not exists and <paramref name="createPath"/> is false.</returns>
		private static DirectoryInfo GetOrCreateFolder(string folderPath, bool createPath)
		{
			try
			{
				var directory = new DirectoryInfo(folderPath);

				if (directory.Exists)
					return directory;

				if (createPath)
				{
					directory.Create();
					return directory;
				}

				return DirectoryInfoHolder.Value;
			}
			catch
			{
				return DirectoryInfoHolder.Value;
			}
		}

		/// <summary>
		/// Checks if <see cref="DataFolder"/> exists
		/// </summary>
		/// <param name="createPath">If <see cref="DataFolder"/> does not exists : <see langword="true"/> Creates path folder / <see langword="false"/> Doesn't</param>
		/// <returns><see langword="true"/> if user folder exists / <see langword="false"/> it does no exists or thrown some exception</returns>
		public static bool Exists(bool createPath = true)
		{
			try
			{
				if (Directory.Exists(DataFolder))
				{
					return true;
				}
				else if (createPath)
				{
					var directory = Directory.CreateDirectory(DataFolder);
					return true;
				}

				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Combines <paramref name="folderName"/> with <see cref="DataFolder"/> and creates that folder if <paramref name="createFolder"/> is true.
		/// Default: <see cref="Environment.SpecialFolder.LocalApplicationData"/>/(<see cref="AssemblyName.Name"/>/<see cref="AssemblyName.Version"/>)
		/// </summary>
		/// <param name="folderName">Folder name inside <see cref="DataFolder"/></param>
		/// <param name="createFolder">Indicates if folder will be created (if it does not already exists).</param>
		/// <returns>folder path</returns>
		public static string ResolvePath(string folderName, bool createFolder = false)
		{
			// A rooted folderName makes Path.Combine ignore DataFolder, so the result can point
			// outside it.
			var path = Path.Combine(DataFolder, folderName);
			if (!Directory.Exists(path))
			{
				if (createFolder)
				{
					// Unlike GetOrCreateFolder, creation errors here reach the caller.
					var directory = Directory.CreateDirectory(path);
				}
			}

			return path;
		}
	}
}
