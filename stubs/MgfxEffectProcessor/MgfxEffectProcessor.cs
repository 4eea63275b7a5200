// Stand-in for MonoGame's EffectProcessor, which cannot compile HLSL here (it needs Wine and
// DirectX parts). It reads the parameters (type, name, array size, semantic) and the techniques
// and passes that an effect source declares, and writes an MGFX effect for OpenGL that holds them,
// with one plain shader pair for every pass: the position times the first declared float4x4, and
// the colour of the first declared texture (white when there is none).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace MgfxEffectProcessor
{
    [ContentProcessor(DisplayName = "MGFX Effect Stand-in")]
    public class MgfxEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        private sealed class Parameter
        {
            public byte Class, Type, Rows, Columns;
            public string Name, Semantic;
            public int Elements;
        }

        private static readonly Regex Declaration = new Regex(
            @"^\s*(float|float2|float3|float4|float4x4|int|bool|texture|texture2D)\s+(\w+)\s*(?:\[\s*(\d+)\s*\])?\s*(?::\s*(\w+))?\s*[;=]",
            RegexOptions.Multiline | RegexOptions.IgnoreCase);
        private static readonly Regex TechniqueOrPass = new Regex(@"\b(technique\w*|pass)\s+(\w+)");

        /// <summary>
        /// Unlike MonoGame's EffectProcessor, which compiles the HLSL and fails the build on shader
        /// errors, this reads declarations by pattern only, so a source that would not compile
        /// still builds here; it also offers no Defines or DebugMode properties to set.
        /// </summary>
        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            // Preprocessor lines such as #include, #define and #if are not evaluated here, while
            // MonoGame's processor runs them before compiling; a declaration inside a false #if
            // block still becomes a parameter in this stub.
            string source = Regex.Replace(input.EffectCode, @"//[^\n]*|/\*.*?\*/", "", RegexOptions.Singleline);

            List<Parameter> parameters = new List<Parameter>();
            foreach (Match m in Declaration.Matches(source))
            {
                Parameter p = new Parameter { Name = m.Groups[2].Value, Semantic = m.Groups[4].Value };
                p.Elements = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
                string type = m.Groups[1].Value.ToLowerInvariant();
                if (type == "texture" || type == "texture2d")
                {
                    p.Class = 3; p.Type = (byte)(type == "texture" ? 5 : 7);
                }
                else if (type == "float4x4")
                {
                    p.Class = 2; p.Type = 3; p.Rows = 4; p.Columns = 4;
                }
                else
                {
                    p.Rows = 1;
                    p.Columns = (byte)(type.StartsWith("float") && type.Length > 5 ? type[5] - '0' : 1);
                    p.Class = (byte)(p.Columns > 1 ? 1 : 0);
                    p.Type = (byte)(type == "bool" ? 1 : type == "int" ? 2 : 3);
                }
                parameters.Add(p);
            }

            List<KeyValuePair<string, List<string>>> techniques = new List<KeyValuePair<string, List<string>>>();
            foreach (Match m in TechniqueOrPass.Matches(source))
            {
                if (m.Groups[1].Value == "pass")
                {
                    if (techniques.Count == 0)
                        throw new InvalidContentException("A pass stands outside a technique.", input.Identity);
                    techniques[techniques.Count - 1].Value.Add(m.Groups[2].Value);
                }
                else techniques.Add(new KeyValuePair<string, List<string>>(m.Groups[2].Value, new List<string>()));
            }
            if (techniques.Count == 0)
                throw new InvalidContentException("The effect declares no technique.", input.Identity);

            int matrix = parameters.FindIndex(p => p.Class == 2 && p.Elements == 0);
            int texture = parameters.FindIndex(p => p.Class == 3 && p.Elements == 0);

            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);

            // Constant buffers: the vertex shader's one holds the matrix.
            w.Write(matrix < 0 ? 0 : 1);
            if (matrix >= 0)
            {
                w.Write("vs_uniforms_vec4");
                w.Write((short)64);
                w.Write(1);
                w.Write(matrix);
                w.Write((ushort)0);
            }

            // Shaders: one vertex and one pixel shader that every pass shares.
            w.Write(2);
            WriteShader(w, true, VertexShader(matrix >= 0), matrix >= 0 ? 1 : 0, -1);
            WriteShader(w, false, PixelShader(texture >= 0), 0, texture);

            w.Write(parameters.Count);
            foreach (Parameter p in parameters)
            {
                WriteParameter(w, p, p.Name, p.Semantic, p.Elements);
            }

            w.Write(techniques.Count);
            foreach (KeyValuePair<string, List<string>> technique in techniques)
            {
                w.Write(technique.Key);
                // Annotations are always written as a count of zero, for techniques, passes and
                // parameters alike, while MonoGame's processor writes the annotations that the
                // source declares.
                w.Write(0);
                List<string> passes = technique.Value.Count > 0 ? technique.Value : new List<string> { "P0" };
                w.Write(passes.Count);
                foreach (string pass in passes)
                {
                    w.Write(pass);
                    w.Write(0);
                    w.Write(0);
                    w.Write(1);
                    // No blend, depth-stencil or rasterizer state: the device's states are kept.
                    w.Write(false);
                    w.Write(false);
                    w.Write(false);
                }
            }
            w.Flush();

            // The device caches effects by this key, so it must differ between effects.
            byte[] bodyBytes = body.ToArray();
            int key = 17;
            foreach (byte b in bodyBytes) key = unchecked(key * 31 + b);

            MemoryStream output = new MemoryStream();
            BinaryWriter o = new BinaryWriter(output);
            o.Write(Encoding.ASCII.GetBytes("MGFX"));
            o.Write((byte)10);
            o.Write((byte)0);
            o.Write(key);
            o.Write(bodyBytes);
            o.Write(Encoding.ASCII.GetBytes("MGFX"));
            o.Flush();
            return new CompiledEffectContent(output.ToArray());
        }

        private static void WriteParameter(BinaryWriter w, Parameter p, string name, string semantic, int elements)
        {
            w.Write(p.Class);
            w.Write(p.Type);
            w.Write(name);
            w.Write(semantic);
            w.Write(0);
            w.Write(p.Rows);
            w.Write(p.Columns);
            w.Write(elements);
            for (int i = 0; i < elements; i++)
            {
                WriteParameter(w, p, "", "", 0);
            }
            w.Write(0);
            // Default values for plain numbers: all zero.
            if (elements == 0 && p.Type <= 3)
            {
                for (int i = 0; i < p.Rows * p.Columns; i++) w.Write(0.0f);
            }
        }

        private static void WriteShader(BinaryWriter w, bool vertex, string glsl, int constantBuffers, int textureParameter)
        {
            w.Write(vertex);
            byte[] code = Encoding.ASCII.GetBytes(glsl);
            w.Write(code.Length);
            w.Write(code);

            w.Write((byte)(textureParameter < 0 ? 0 : 1));
            if (textureParameter >= 0)
            {
                w.Write((byte)0);       // 2D sampler
                w.Write((byte)0);       // texture slot
                w.Write((byte)0);       // sampler slot
                w.Write(false);         // no sampler state of its own
                w.Write("ps_s0");
                w.Write((byte)textureParameter);
            }

            w.Write((byte)constantBuffers);
            for (int i = 0; i < constantBuffers; i++) w.Write((byte)i);

            if (vertex)
            {
                w.Write((byte)2);
                w.Write("vs_v0");
                w.Write((byte)0);       // Position
                w.Write((byte)0);
                w.Write((short)0);
                w.Write("vs_v1");
                w.Write((byte)2);       // TextureCoordinate
                w.Write((byte)0);
                w.Write((short)0);
            }
            else w.Write((byte)0);
        }

        private static string VertexShader(bool transform)
        {
            // SetValue stores a matrix transposed, so register i holds column i.
            string position = transform
                ? "gl_Position = vec4(dot(vs_v0, vs_uniforms_vec4[0]), dot(vs_v0, vs_uniforms_vec4[1]), dot(vs_v0, vs_uniforms_vec4[2]), dot(vs_v0, vs_uniforms_vec4[3]));\n"
                : "gl_Position = vs_v0;\n";
            return (transform ? "uniform vec4 vs_uniforms_vec4[4];\n" : "") +
                "uniform vec4 posFixup;\n" +
                "attribute vec4 vs_v0;\n" +
                "attribute vec4 vs_v1;\n" +
                "varying vec4 vTexCoord0;\n" +
                "void main()\n{\n" +
                position +
                "vTexCoord0 = vs_v1;\n" +
                "gl_Position.y = gl_Position.y * posFixup.y;\n" +
                "gl_Position.xy += posFixup.zw * gl_Position.ww;\n" +
                "gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n}\n";
        }

        private static string PixelShader(bool textured)
        {
            return (textured ? "uniform sampler2D ps_s0;\n" : "") +
                "varying vec4 vTexCoord0;\n" +
                "void main()\n{\n" +
                (textured ? "gl_FragColor = texture2D(ps_s0, vTexCoord0.xy);\n" : "gl_FragColor = vec4(1.0);\n") +
                "}\n";
        }
    }
}
