// Stand-in for Microsoft's XACT tool (Windows-only), which builds the sound banks that XNA's
// AudioEngine, WaveBank and SoundBank read. From a list of cue names it writes silent placeholder
// banks in the formats MonoGame's XACT readers take: a global settings file (.xgs) with one
// category and the Distance and OrientationAngle variables, an in-memory wave bank (.xwb) of one
// short silent wave, and a sound bank (.xsb) with one simple cue per name, each playing that wave.
//
// Usage: XactBankBuilder <cue list file> <output folder> <bank name>
using System;
using System.IO;
using System.Linq;
using System.Text;

static class Program
{
    const uint None = 0xFFFFFFFF;
    const int SampleRate = 22050;
    const int Samples = SampleRate * 3 / 10;    // 0.3 s of mono 16-bit silence

    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: XactBankBuilder <cue list file> <output folder> <bank name>");
            return 1;
        }
        string[] cues = File.ReadAllLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
        if (cues.Distinct().Count() != cues.Length)
        {
            Console.Error.WriteLine("XactBankBuilder: cue names must be unique");
            return 1;
        }
        Directory.CreateDirectory(args[1]);
        string bank = args[2];
        File.WriteAllBytes(Path.Combine(args[1], bank + ".xgs"), Settings());
        File.WriteAllBytes(Path.Combine(args[1], bank + ".xwb"), WaveBank(bank));
        File.WriteAllBytes(Path.Combine(args[1], bank + ".xsb"), SoundBank(bank, cues));
        return 0;
    }

    static byte[] Write(Action<BinaryWriter> body)
    {
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter w = new BinaryWriter(stream)) body(w);
        return stream.ToArray();
    }

    static void Name64(BinaryWriter w, string name)
    {
        byte[] bytes = new byte[64];
        Encoding.ASCII.GetBytes(name, 0, Math.Min(name.Length, 63), bytes, 0);
        w.Write(bytes);
    }

    static byte[] Settings()
    {
        byte[] categoryNames = Encoding.ASCII.GetBytes("Default\0");
        const int header = 19 + 7 * 2 + 11 * 4;
        const int categories = header, variables = categories + 10, names = variables + 2 * 13;
        return Write(w =>
        {
            w.Write(Encoding.ASCII.GetBytes("XGSF"));
            w.Write((ushort)46); w.Write((ushort)42); w.Write((ushort)0); w.Write(0L); w.Write((byte)1);
            w.Write((ushort)1); w.Write((ushort)2); w.Write((ushort)0); w.Write((ushort)0);
            w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);
            w.Write((uint)categories); w.Write((uint)variables);
            w.Write(None); w.Write(None); w.Write(None); w.Write(None);
            w.Write((uint)names); w.Write((uint)(names + categoryNames.Length));
            w.Write(None); w.Write(None); w.Write(None);
            // The category: no instance limit, no fades, full volume (0xB4 is 0 dB), visible.
            w.Write((byte)0xFF); w.Write((ushort)0); w.Write((ushort)0); w.Write((byte)0);
            w.Write((ushort)0); w.Write((byte)0xB4); w.Write((byte)2);
            // Cue variables that 3D cues set: flags, initial, minimum, maximum.
            w.Write((byte)0x0D); w.Write(0f); w.Write(0f); w.Write(float.MaxValue);
            w.Write((byte)0x0D); w.Write(0f); w.Write(0f); w.Write(180f);
            w.Write(categoryNames);
            w.Write(Encoding.ASCII.GetBytes("Distance\0OrientationAngle\0"));
        });
    }

    static byte[] WaveBank(string name)
    {
        const int entries = 148, data = entries + 24, length = Samples * 2;
        return Write(w =>
        {
            w.Write(Encoding.ASCII.GetBytes("WBND"));
            w.Write(46); w.Write(44);
            // Segments: bank data, entry metadata, seek tables, names, wave data.
            w.Write(52); w.Write(96);
            w.Write(entries); w.Write(24);
            w.Write(data); w.Write(0);
            w.Write(data); w.Write(0);
            w.Write(data); w.Write(length);
            // Bank data: in memory, one entry.
            w.Write(0); w.Write(1); Name64(w, name); w.Write(24); w.Write(64); w.Write(4); w.Write(0); w.Write(0L);
            // The entry: 16-bit PCM, one channel, block align 2.
            w.Write((uint)Samples << 4);
            w.Write((uint)(1 << 2 | SampleRate << 5 | 2 << 23 | 1u << 31));
            w.Write(0); w.Write(length); w.Write(0); w.Write(0);
            w.Write(new byte[length]);
        });
    }

    static byte[] SoundBank(string name, string[] cues)
    {
        byte[] cueNames = Encoding.ASCII.GetBytes(string.Join("\0", cues) + "\0");
        const int header = 19 + 15 + 10 * 4;
        int waveBankNames = header + 64, names = waveBankNames + 64;
        int simpleCues = names + cueNames.Length, sounds = simpleCues + 5 * cues.Length;
        return Write(w =>
        {
            w.Write(Encoding.ASCII.GetBytes("SDBK"));
            w.Write((ushort)46); w.Write((ushort)43); w.Write((ushort)0); w.Write(0L); w.Write((byte)1);
            w.Write((ushort)cues.Length); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)cues.Length);
            w.Write((byte)1); w.Write((ushort)cues.Length); w.Write((ushort)cueNames.Length); w.Write((ushort)0);
            w.Write((uint)simpleCues); w.Write(None); w.Write((uint)names); w.Write(None); w.Write(None); w.Write(None);
            w.Write((uint)waveBankNames); w.Write(None); w.Write(None); w.Write((uint)sounds);
            Name64(w, name);
            Name64(w, name);
            w.Write(cueNames);
            for (int i = 0; i < cues.Length; i++)
            {
                w.Write((byte)0); w.Write((uint)(sounds + 12 * i));
            }
            // Each cue's sound plays the one wave at full volume in the default category.
            for (int i = 0; i < cues.Length; i++)
            {
                w.Write((byte)0); w.Write((ushort)0); w.Write((byte)0xB4); w.Write((short)0); w.Write((byte)0);
                w.Write((ushort)12); w.Write((ushort)0); w.Write((byte)0);
            }
        });
    }
}
