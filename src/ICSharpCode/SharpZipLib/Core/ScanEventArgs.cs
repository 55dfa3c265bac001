/*
 * Defines the argument objects passed to scan event handlers. ScanEventArgs carries a name and a
 * flag that a handler can clear, DirectoryEventArgs adds whether the directory has matching files,
 * and ScanFailureEventArgs carries a name, the exception raised, and the same flag.
 */
using System;

namespace ICSharpCode.SharpZipLib.Core
{
	/// <summary>
	/// Arguments for a single file or directory found during a scan, passed to its handlers.
	/// </summary>
	public class ScanEventArgs : EventArgs
	{
		#region Constructors
		/// <summary>
		/// Initialise a new instance of <see cref="ScanEventArgs"/>
		/// </summary>
		/// <param name="name">The file or directory name.</param>
		public ScanEventArgs(string name)
		{
			name_ = name;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The file or directory name for this event.
		/// </summary>
		public string Name
		{
			get { return name_; }
		}
		
		/// <summary>
		/// Get set a value indicating if scanning should continue or not.
		/// </summary>
		public bool ContinueRunning
		{
			get { return continueRunning_; }
			set { continueRunning_ = value; }
		}
		#endregion

		#region Instance Fields
		/// <summary>
		/// Set only in the constructor and never changed afterwards.
		/// </summary>
		private string name_;	
		
		/// <summary>
		/// Starts as true, so scanning goes on unless a handler sets it to false.
		/// </summary>
		private bool continueRunning_ = true;
		#endregion
	
	}

	/// <summary>
	/// Arguments passed when a directory is processed during a scan.
	/// </summary>
	public class DirectoryEventArgs : ScanEventArgs
	{
		#region Constructors
		/// <summary>
		/// Initialise a new instance of <see cref="DirectoryEventArgs"/>
		/// </summary>
		/// <param name="name">The name for this directory.</param>
		/// <param name="hasMatchingFiles">Flag value indicating if any matching files are contained.</param>
		public DirectoryEventArgs(string name, bool hasMatchingFiles) : base(name)
		{
			hasMatchingFiles_ = hasMatchingFiles;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get a value indicating if the directory contains any matching files or not.
		/// </summary>
		public bool HasMatchingFiles
		{
			get { return hasMatchingFiles_; }
		}
		#endregion

		#region Instance Fields
		/// <summary>
		/// Fixed at construction; there is no setter.
		/// </summary>
		private bool hasMatchingFiles_;
		#endregion
	}

	/// <summary>
	/// Arguments passed when scan failures are detected.
	/// </summary>
	public class ScanFailureEventArgs : EventArgs
	{
		#region Constructors
		/// <summary>
		/// Initialise a new instance of <see cref="ScanFailureEventArgs"/>
		/// </summary>
		/// <param name="name">The name to apply.</param>
		/// <param name="e">The exception to use.</param>
		public ScanFailureEventArgs(string name, Exception e)
		{
			name_ = name;
			exception_ = e;
			// This class does not derive from ScanEventArgs and its field has no initializer, so
			// the constructor sets the flag to true itself.
			continueRunning_ = true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The applicable name.
		/// </summary>
		public string Name
		{
			get { return name_; }
		}

		/// <summary>
		/// The applicable exception.
		/// </summary>
		public Exception Exception
		{
			get { return exception_; }
		}

		/// <summary>
		/// Get / set a value indicating wether scanning should continue.
		/// </summary>
		public bool ContinueRunning
		{
			get { return continueRunning_; }
			set { continueRunning_ = value; }
		}
		#endregion
		
		#region Instance Fields
		private string name_;
		private Exception exception_;
		/// <summary>
		/// Without the constructor assignment this would default to false.
		/// </summary>
		private bool continueRunning_;
		#endregion

		
	}
}
