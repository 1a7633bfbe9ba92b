/*
 * Plays one bundled sound through the Windows waveOut API. The constructor loads the clip's sample
 * bytes once. Each Play first releases any earlier playback, then opens the default output device,
 * pins the samples and hands a prepared header to the driver. Release undoes these steps and
 * serves both Stop and Dispose.
 */
using System.Runtime.InteropServices;

namespace TorvaLin;

internal sealed class BeanDropAudio : IDisposable
{
    private readonly byte[] samples;
    private nint device;
    private nint headerPointer;
    private GCHandle pinnedSamples;
    private bool prepared;
    private readonly uint headerSize = (uint)Marshal.SizeOf<WaveHeader>();

    public BeanDropAudio()
    {
        try
        {
            var wav = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "BeanDrop.wav"));
            // The first 44 bytes are dropped as the standard RIFF header; a missing file or one
            // shorter than that ends in the catch and leaves playback silent.
            samples = new byte[wav.Length - 44];
            Buffer.BlockCopy(wav, 44, samples, 0, samples.Length);
        }
        catch
        {
            samples = [];
        }
    }

    /// <summary>
    /// Field order mirrors winmm's WAVEFORMATEX, and sequential layout keeps that order when
    /// marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct WaveFormat
    {
        public ushort FormatTag;
        public ushort Channels;
        public uint SamplesPerSec;
        public uint AvgBytesPerSec;
        public ushort BlockAlign;
        public ushort BitsPerSample;
        public ushort ExtraSize;
    }

    /// <summary>
    /// Mirrors WAVEHDR; the driver keeps using it during playback, so it is copied into unmanaged
    /// memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct WaveHeader
    {
        public nint Data;
        public uint BufferLength;
        public uint BytesRecorded;
        public nint User;
        public uint Flags;
        public uint Loops;
        public nint Next;
        public nint Reserved;
    }

    [DllImport("winmm.dll")] private static extern uint waveOutOpen(out nint handle, uint device, ref WaveFormat format, nint callback, nint instance, uint flags);
    [DllImport("winmm.dll")] private static extern uint waveOutPrepareHeader(nint handle, nint header, uint size);
    [DllImport("winmm.dll")] private static extern uint waveOutWrite(nint handle, nint header, uint size);
    [DllImport("winmm.dll")] private static extern uint waveOutUnprepareHeader(nint handle, nint header, uint size);
    [DllImport("winmm.dll")] private static extern uint waveOutReset(nint handle);
    [DllImport("winmm.dll")] private static extern uint waveOutClose(nint handle);

    public void Play()
    {
        if (samples.Length == 0) return;
        try
        {
            Release();
            // The format is fixed, not read from the file: PCM, mono, 22050 Hz, 16-bit, so
            // BlockAlign is 1 x 2 bytes and AvgBytesPerSec is 22050 x 2 = 44100.
            var format = new WaveFormat { FormatTag = 1, Channels = 1, SamplesPerSec = 22050, AvgBytesPerSec = 44100, BlockAlign = 2, BitsPerSample = 16 };
            if (waveOutOpen(out device, unchecked((uint)-1), ref format, nint.Zero, nint.Zero, 0) != 0)
            {
                device = nint.Zero;
                return;
            }
            // Pinning keeps the samples at a fixed address while the driver reads them; the pin
            // and the header stay allocated until Release.
            pinnedSamples = GCHandle.Alloc(samples, GCHandleType.Pinned);
            var header = new WaveHeader { Data = pinnedSamples.AddrOfPinnedObject(), BufferLength = (uint)samples.Length };
            headerPointer = Marshal.AllocHGlobal((int)headerSize);
            Marshal.StructureToPtr(header, headerPointer, false);
            // On failure the open device and the header stay until the next Play, Stop or Dispose
            // releases them.
            if (waveOutPrepareHeader(device, headerPointer, headerSize) != 0) return;
            prepared = true;
            waveOutWrite(device, headerPointer, headerSize);
        }
        catch
        {
            Release();
        }
    }

    private void Release()
    {
        if (device != nint.Zero)
        {
            // Reset stops playback and returns the buffer, so it can be unprepared before the
            // device closes and the memory is freed.
            waveOutReset(device);
            if (prepared) waveOutUnprepareHeader(device, headerPointer, headerSize);
            waveOutClose(device);
            device = nint.Zero;
        }
        prepared = false;
        if (headerPointer != nint.Zero) { Marshal.FreeHGlobal(headerPointer); headerPointer = nint.Zero; }
        if (pinnedSamples.IsAllocated) pinnedSamples.Free();
    }

    public void Stop() => Release();
    public void Dispose() => Release();
}
