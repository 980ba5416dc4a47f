/*
 * Thin P/Invoke surface over a native helper library that wraps OpenSL ES. An engine is created
 * first, and players are then created from it with a channel count, a bit depth and a sample rate.
 * Each player is driven through play, pause and stop, state queries, volume and stereo position,
 * buffer submission and a buffer-queue callback. Most calls return an Error code rather than
 * throwing. Each created handle has a matching Done call.
 */
using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.OpenSL
{
	internal static class SL
	{
		#region Lib configuration

		const string libName = "libOpenSLAndroid.so";
		/// <summary>
		/// Used only by the BufferQueueDelegate attribute; the imports state Cdecl themselves, so
		/// changing this constant does not affect them.
		/// </summary>
		const CallingConvention CallConvention = CallingConvention.Cdecl;

		#endregion

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error CreateEngine (out IntPtr engine);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EngineDone (IntPtr engine);

		/// <summary>
		/// Needs an engine handle from CreateEngine, so the engine must be created before any
		/// player.
		/// </summary>
		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error CreatePlayer (IntPtr engine, out IntPtr player, int channels, SampleFormat bitsPerSample,  SamplingRate sampleRate);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void PlayerDone (IntPtr player);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error Play (IntPtr player);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error Pause (IntPtr player);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error Stop (IntPtr player);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error GetPlayerState (IntPtr player, out PlayerState state);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error GetBufferState (IntPtr player, out BufferState state);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error SetVolume (IntPtr player, short level);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error SetStereoPosition (IntPtr player, short stereoPosition);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error SetBuffer (IntPtr player, IntPtr buffer, int size);

		/// <summary>
		/// When this delegate is passed to RegisterCallback, the managed delegate must stay
		/// referenced for as long as native code may call it; otherwise the garbage collector can
		/// reclaim it and the native callback pointer becomes invalid.
		/// </summary>
		[UnmanagedFunctionPointer (CallConvention)]
		public delegate void BufferQueueDelegate (IntPtr slBufferQueueItf, IntPtr instance);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error RegisterCallback (IntPtr player, BufferQueueDelegate callback, IntPtr instance);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error ClearQueue (IntPtr player);

		[DllImport (libName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Error RegisterFinishBufferCallback (IntPtr player);

		#region Enums

		/// <summary>
		/// Values count up from SUCCESS = 0 by implicit increment, so CONTENT_CORRUPTED is 8.
		/// Inserting or reordering a member would renumber every later code that native calls
		/// return.
		/// </summary>
		public enum Error
		{
			SL_RESULT_SUCCESS = 0,
			SL_RESULT_PRECONDITIONS_VIOLATED,
			SL_RESULT_PARAMETER_INVALID,
			SL_RESULT_MEMORY_FAILURE,
			SL_RESULT_RESOURCE_ERROR,
			SL_RESULT_RESOURCE_LOST,
			SL_RESULT_IO_ERROR,
			SL_RESULT_BUFFER_INSUFFICIENT,
			SL_RESULT_CONTENT_CORRUPTED,
			SL_RESULT_CONTENT_UNSUPPORTED,
			SL_RESULT_CONTENT_NOT_FOUND,
			SL_RESULT_PERMISSION_DENIED,
			SL_RESULT_FEATURE_UNSUPPORTED,
			SL_RESULT_INTERNAL_ERROR,
			SL_RESULT_UNKNOWN_ERROR,
			SL_RESULT_OPERATION_ABORTED,
			SL_RESULT_CONTROL_LOST
		}

		/// <summary>
		/// Each value equals its bit depth, for example 16 for 16-bit samples, and is passed as the
		/// bitsPerSample argument of CreatePlayer.
		/// </summary>
		public enum SampleFormat
		{
			SL_PCMSAMPLEFORMAT_FIXED_8  = 8,
			SL_PCMSAMPLEFORMAT_FIXED_16 = 16,
			SL_PCMSAMPLEFORMAT_FIXED_20 = 20,
			SL_PCMSAMPLEFORMAT_FIXED_24 = 24,
			SL_PCMSAMPLEFORMAT_FIXED_28 = 28,
			SL_PCMSAMPLEFORMAT_FIXED_32 = 32
		}

		/// <summary>
		/// Rates are in millihertz, as OpenSL ES expects, so 44100000 means 44,100 Hz.
		/// </summary>
		public enum SamplingRate
		{
			SL_SAMPLINGRATE_8    = 8000000,
			SL_SAMPLINGRATE_11_025 = 11025000,
			SL_SAMPLINGRATE_12   = 12000000,
			SL_SAMPLINGRATE_16   = 16000000,
			SL_SAMPLINGRATE_22_05 = 22050000,
			SL_SAMPLINGRATE_24   = 24000000,
			SL_SAMPLINGRATE_32   = 32000000,
			SL_SAMPLINGRATE_44_1 = 44100000,
			SL_SAMPLINGRATE_48   = 48000000,
			SL_SAMPLINGRATE_64   = 64000000,
			SL_SAMPLINGRATE_88_2 = 88200000,
			SL_SAMPLINGRATE_96   = 96000000,
			SL_SAMPLINGRATE_192  = 192000000
		}

		public enum PlayerState
		{
			SL_PLAYSTATE_STOPPED = 1,
			SL_PLAYSTATE_PAUSED = 2,
			SL_PLAYSTATE_PLAYING = 3
		}

		/// <summary>
		/// Numbered 4 and 5, after PlayerState's 1 to 3, so values from the two enums never
		/// coincide.
		/// </summary>
		public enum BufferState
		{
			SL_PLAYSTATE_BUFFER_FINISH = 4,
			SL_PLAYSTATE_BUFFER_OK = 5
		}

		#endregion
	}
}
