using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Prism.Dravovex.Effects
{
	/// <summary>
	/// Pixel-shader effect that greys out what it is applied to. DesaturationFactor is the share of
	/// the original colour that is kept: 0 gives pure grey, 1 leaves the colours unchanged.
	/// </summary>
	public class GrayscaleEffect : ShaderEffect
	{
		// ps_2_0 bytecode of:
		//   def c1, 0.3, 0.59, 0.11, 0
		//   dcl t0.xy / dcl_2d s0
		//   texld r0, t0, s0
		//   dp3 r1.x, r0, c1                (luminance)
		//   lrp r2.xyz, c0.x, r0, r1.x      (c0.x * colour + (1 - c0.x) * grey)
		//   mov r2.w, r0.w
		//   mov oC0, r2
		static readonly uint[] _bytecode =
		{
			0xFFFF0200,
			0x05000051, 0xA00F0001, 0x3E99999A, 0x3F170A3D, 0x3DE147AE, 0x00000000,
			0x0200001F, 0x80000000, 0xB0030000,
			0x0200001F, 0x90000000, 0xA00F0800,
			0x03000042, 0x800F0000, 0xB0E40000, 0xA0E40800,
			0x03000008, 0x80010001, 0x80E40000, 0xA0E40001,
			0x04000012, 0x80070002, 0xA0000000, 0x80E40000, 0x80000001,
			0x02000001, 0x80080002, 0x80FF0000,
			0x02000001, 0x800F0800, 0x80E40002,
			0x0000FFFF
		};

		static readonly PixelShader _shader = CreateShader();

		static PixelShader CreateShader()
		{
			var bytes = new byte[_bytecode.Length * 4];
			Buffer.BlockCopy(_bytecode, 0, bytes, 0, bytes.Length);
			var shader = new PixelShader();
			shader.SetStreamSource(new MemoryStream(bytes));
			shader.Freeze();
			return shader;
		}

		public static readonly DependencyProperty InputProperty =
			ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayscaleEffect), 0);

		public static readonly DependencyProperty DesaturationFactorProperty =
			DependencyProperty.Register("DesaturationFactor", typeof(double), typeof(GrayscaleEffect),
				new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

		public GrayscaleEffect()
		{
			PixelShader = _shader;
			UpdateShaderValue(InputProperty);
			UpdateShaderValue(DesaturationFactorProperty);
		}

		public Brush Input
		{
			get { return (Brush)GetValue(InputProperty); }
			set { SetValue(InputProperty, value); }
		}

		public double DesaturationFactor
		{
			get { return (double)GetValue(DesaturationFactorProperty); }
			set { SetValue(DesaturationFactorProperty, value); }
		}
	}
}
