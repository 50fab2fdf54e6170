// Stand-in for the ZipUtil plug-in: Zip and Unzip over the framework's System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class ZipUtil
{
	/// <summary>Writes a new archive holding each file under its own name.</summary>
	public static void Zip(string zipFileName, params string[] files)
	{
		if (File.Exists(zipFileName)) File.Delete(zipFileName);
		using (var zip = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
			foreach (var f in files) zip.CreateEntryFromFile(f, Path.GetFileName(f));
	}

	/// <summary>Extracts the archive into the folder, replacing files already there.</summary>
	public static void Unzip(string zipFilePath, string location)
	{
		Directory.CreateDirectory(location);
		ZipFile.ExtractToDirectory(zipFilePath, location, true);
	}
}
