// Stand-in for the native JPEG 2000 display engine (controller.dll), not the engine itself:
// decoding through OpenJPEG from Debian's packages (libopenjp2-7), and the codestream and JP2
// box facts that the controller answers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal static class OpenJpeg
{
    private const string Lib = "libopenjp2.so.7";
    private const int CodecJ2k = 0, CodecJp2 = 2;

    private delegate void MessageCallback(string message, IntPtr clientData);

    [DllImport(Lib)] private static extern IntPtr opj_create_decompress(int format);
    [DllImport(Lib)] private static extern void opj_set_default_decoder_parameters(IntPtr parameters);
    [DllImport(Lib)] private static extern int opj_setup_decoder(IntPtr codec, IntPtr parameters);
    [DllImport(Lib)] private static extern int opj_set_error_handler(IntPtr codec, MessageCallback callback, IntPtr clientData);
    [DllImport(Lib)] private static extern IntPtr opj_stream_create_default_file_stream(string fileName, int isReadStream);
    [DllImport(Lib)] private static extern int opj_read_header(IntPtr stream, IntPtr codec, out IntPtr image);
    [DllImport(Lib)] private static extern int opj_decode(IntPtr codec, IntPtr stream, IntPtr image);
    [DllImport(Lib)] private static extern int opj_end_decompress(IntPtr codec, IntPtr stream);
    [DllImport(Lib)] private static extern void opj_stream_destroy(IntPtr stream);
    [DllImport(Lib)] private static extern void opj_destroy_codec(IntPtr codec);
    [DllImport(Lib)] private static extern void opj_image_destroy(IntPtr image);

    private static readonly byte[] Jp2Signature = { 0x00, 0x00, 0x00, 0x0C, 0x6A, 0x50, 0x20, 0x20, 0x0D, 0x0A, 0x87, 0x0A };

    /// <summary>True for a JP2 file, false for a raw codestream.</summary>
    internal static bool IsJp2(byte[] data)
    {
        if (data.Length < Jp2Signature.Length) return false;
        for (int i = 0; i < Jp2Signature.Length; i++)
            if (data[i] != Jp2Signature[i]) return false;
        return true;
    }

    /// <summary>
    /// Decodes a file into a 32bpp ARGB bitmap; layer 0 decodes every quality layer, n the first n.
    /// Throws InvalidDataException with OpenJPEG's message when the file can't be decoded.
    /// </summary>
    internal static Bitmap Decode(string fileName, int layer)
    {
        byte[] head = new byte[12];
        using (FileStream fs = File.OpenRead(fileName))
            fs.Read(head, 0, head.Length);

        string error = null;
        MessageCallback callback = (message, clientData) => { if (error == null) error = message.Trim(); };
        IntPtr codec = opj_create_decompress(IsJp2(head) ? CodecJp2 : CodecJ2k);
        IntPtr parameters = Marshal.AllocHGlobal(16384);
        IntPtr stream = IntPtr.Zero, image = IntPtr.Zero;
        try
        {
            opj_set_default_decoder_parameters(parameters);
            Marshal.WriteInt32(parameters, 4, layer);   // cp_layer follows cp_reduce
            opj_set_error_handler(codec, callback, IntPtr.Zero);
            stream = opj_stream_create_default_file_stream(fileName, 1);
            if (stream == IntPtr.Zero || opj_setup_decoder(codec, parameters) == 0
                || opj_read_header(stream, codec, out image) == 0
                || opj_decode(codec, stream, image) == 0
                || opj_end_decompress(codec, stream) == 0)
                throw new InvalidDataException(error ?? "JPEG 2000 decoding failed: " + fileName);
            return ToBitmap(image);
        }
        finally
        {
            if (image != IntPtr.Zero) opj_image_destroy(image);
            if (stream != IntPtr.Zero) opj_stream_destroy(stream);
            opj_destroy_codec(codec);
            Marshal.FreeHGlobal(parameters);
            GC.KeepAlive(callback);
        }
    }

    // opj_image_t: numcomps at 16, comps at 24; opj_image_comp_t (64 bytes): w 8, h 12, prec 24,
    // sgnd 32, data 48.
    private static Bitmap ToBitmap(IntPtr image)
    {
        int count = Marshal.ReadInt32(image, 16);
        IntPtr comps = Marshal.ReadIntPtr(image, 24);
        int width = Marshal.ReadInt32(comps, 8), height = Marshal.ReadInt32(comps, 12);
        // grey (1, or 2 with alpha), RGB (3), RGBA (4)
        int[] use = count >= 4 ? new[] { 0, 1, 2, 3 } : count == 3 ? new[] { 0, 1, 2 } : count == 2 ? new[] { 0, 0, 0, 1 } : new[] { 0, 0, 0 };
        int[][] planes = new int[use.Length][];
        int[] cw = new int[use.Length], ch = new int[use.Length], prec = new int[use.Length], sgnd = new int[use.Length];
        for (int k = 0; k < use.Length; k++)
        {
            IntPtr comp = comps + 64 * use[k];
            cw[k] = Marshal.ReadInt32(comp, 8);
            ch[k] = Marshal.ReadInt32(comp, 12);
            prec[k] = Marshal.ReadInt32(comp, 24);
            sgnd[k] = Marshal.ReadInt32(comp, 32);
            planes[k] = new int[cw[k] * ch[k]];
            Marshal.Copy(Marshal.ReadIntPtr(comp, 48), planes[k], 0, planes[k].Length);
        }

        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        int[] row = new int[width];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int argb = use.Length == 4 ? 0 : 0xFF;
                for (int k = 0; k < use.Length; k++)
                {
                    int v = planes[k][(y * ch[k] / height) * cw[k] + x * cw[k] / width];
                    argb = (argb << 8) | To8Bits(v, prec[k], sgnd[k] != 0);
                }
                // ARGB order: alpha, when there is one, was read last
                row[x] = use.Length == 4 ? (int)((uint)argb >> 8 | (uint)argb << 24) : argb;
            }
            Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, width);
        }
        bitmap.UnlockBits(bits);
        return bitmap;
    }

    private static int To8Bits(int value, int precision, bool signed)
    {
        if (signed) value += 1 << (precision - 1);
        if (precision > 8) value >>= precision - 8;
        else if (precision < 8) value = value * 255 / ((1 << precision) - 1);
        return Math.Max(0, Math.Min(255, value));
    }

    /// <summary>Component count (SIZ), quality layers and resolution levels (COD) of the codestream.</summary>
    internal static void ReadCodestream(byte[] data, out int components, out int layers, out int levels)
    {
        components = layers = levels = 0;
        int p = 0;
        while (p + 3 < data.Length && !(data[p] == 0xFF && data[p + 1] == 0x4F && data[p + 2] == 0xFF && data[p + 3] == 0x51))
            p++;
        p += 2;                                        // the SIZ marker
        while (p + 3 < data.Length && data[p] == 0xFF && data[p + 1] != 0x90)   // up to the first SOT
        {
            int length = (data[p + 2] << 8) | data[p + 3];
            if (data[p + 1] == 0x51 && p + 39 < data.Length)
                components = (data[p + 38] << 8) | data[p + 39];
            if (data[p + 1] == 0x52 && p + 9 < data.Length)
            {
                layers = (data[p + 6] << 8) | data[p + 7];
                levels = data[p + 9];
            }
            p += 2 + length;
        }
    }

    /// <summary>The top-level "xml " boxes of a JP2 file, in file order, as UTF-8 text.</summary>
    internal static List<string> ReadXmlBoxes(byte[] data)
    {
        List<string> boxes = new List<string>();
        long p = 0;
        while (IsJp2(data) && p + 8 <= data.Length)
        {
            long length = ReadBigEndian(data, p, 4);
            int header = 8;
            if (length == 1) { length = ReadBigEndian(data, p + 8, 8); header = 16; }
            else if (length == 0) length = data.Length - p;
            if (length < header || p + length > data.Length) break;
            if (Encoding.ASCII.GetString(data, (int)p + 4, 4) == "xml ")
                boxes.Add(Encoding.UTF8.GetString(data, (int)p + header, (int)length - header));
            p += length;
        }
        return boxes;
    }

    private static long ReadBigEndian(byte[] data, long p, int count)
    {
        long value = 0;
        for (int i = 0; i < count; i++)
            value = (value << 8) | data[p + i];
        return value;
    }
}
