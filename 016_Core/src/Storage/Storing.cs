/*
 * Abstracts file storage. IStorage opens or creates directories and files by path. IDirectory
 * creates itself, navigates subdirectories and lists files and directories by pattern. IFile
 * exposes existence, size, timestamps and deletion, and opens streams in an XFileMode.
 */
using System;
using System.IO;

namespace Core.Storage
{
	public interface IStorage
	{
		IDirectory CreateDirectory(string path);
		IDirectory OpenDirectory(string path);
		IFile OpenFile(string path);
	}

	public enum XFileMode
	{ 
		Read,
		Write,
		ReadWrite,
		Create,
	}

	public interface IDirectory
	{
		string Path { get; }
		bool Exists { get; }
		void Create();
		IDirectory Subdirectory(string name);
		IFile File(string name);
		IFile[] GetFiles(string pattern);
		IDirectory[] GetDirectories(string pattern);
	}

	public interface IFile
	{
		bool Exists { get; }
		long Size { get; }
		Stream Open(XFileMode mode);
		void Delete();
		string Path { get; }
		DateTime LastWriteTime { get; }
		DateTime CreationTime { get; }
		void DeleteSafe();
	}
}
