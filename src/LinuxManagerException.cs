using System;

namespace coLinuxManager
{
	/// <summary>
	/// All custom exceptions for coLinuxManager inherit from this class.
	/// Simply exists to enable a catch on all custom errors in one single block.
	/// </summary>
	public class LinuxManagerException : ApplicationException
	{
		public LinuxManagerException() {}

		/// <summary>
		/// Message-only form for errors with no underlying cause.
		/// </summary>
		public LinuxManagerException(string message): base(message) {}

		/// <summary>
		/// Keeps the original failure as InnerException so callers can inspect the root cause.
		/// </summary>
		public LinuxManagerException(string message, Exception inner): base(message, inner) {}
	}
}
