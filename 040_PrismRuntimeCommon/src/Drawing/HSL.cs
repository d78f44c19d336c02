/*
 * Holds a colour as hue, saturation and brightness, each meant to lie in 0..1, plus an alpha byte,
 * and converts to and from System.Drawing.Color (and WPF colours). Brightness is the largest RGB
 * channel divided by 255, and saturation is (max - min) / max. Hue runs through six sectors of 1/6
 * each. The H, S and L properties clamp to 0..1, while the constructors and the hue shifts write
 * the fields directly. The adjustment methods change S or L in place. The static Set* helpers
 * round-trip a Color through RGB_to_HSL and HSL_to_RGB with one component replaced. Chroma and
 * RestrictToMaxChroma scale saturation by a per-hue factor from ChromaFromHue.
 */
using System;
using System.Drawing;

namespace Prism.Runtime.Common.Drawing
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class HSL
	{
		/// <summary>
		/// 101 entries indexed by hue rounded to hundredths, so hues 0.00 through 1.00 each have a
		/// slot.
		/// </summary>
		public static readonly double[] ChromaFromHue = 
			new double[101] 
			{2,    1.98, 1.96, 1.94, 1.92, 1.9,  1.88, 1.86, 1.84, 1.82, //0
			 1.8,  1.78, 1.76, 1.74, 1.72, 1.7,  1.68, 1.66, 1.64, 1.62, //10
			 1.6,  1.58, 1.56, 1.54, 1.52, 1.5,  1.48, 1.46, 1.44, 1.42, //20
			 1.4,  1.38, 1.36, 1.34, 1.32, 1.3,  1.28, 1.26, 1.24, 1.22, //30
			 1.2,  1.18, 1.16, 1.14, 1.12, 1.1,  1.08, 1.06, 1.04, 1.02, //40
			 1,    1.02, 1.04, 1.06, 1.08, 1.1,  1.12, 1.14, 1.16, 1.18, //50
			 1.2,  1.22, 1.24, 1.26, 1.28, 1.3,  1.32, 1.34, 1.36, 1.38, //60
			 1.4,  1.42, 1.44, 1.46, 1.48, 1.5,  1.52, 1.54, 1.56, 1.58, //70
			 1.6,  1.62, 1.64, 1.66, 1.68, 1.7,  1.72, 1.74, 1.76, 1.78, //80
			 1.8,  1.82, 1.84, 1.86, 1.88, 1.9,  1.92, 1.94, 1.96, 1.98, 2}; //90 //100
		
		double _h;
		double _s;
		double _l;

		/// <summary>
		/// Alpha defaults to opaque 255; only the copy constructor and RGB_to_HSL set it otherwise.
		/// </summary>
		int _a = 255;

		public HSL()
		{
			_h = 0;
			_s = 0;
			_l = 0;
		}

		/// <summary>
		/// Values are stored as given, without the 0..1 clamping the properties apply.
		/// </summary>
		public HSL(double h, double s, double l)
		{
			_h = h;
			_s = s;
			_l = l;
		}

		public HSL(HSL hsl)
		{
			this._a = hsl._a;
			this._h = hsl._h;
			this._s = hsl._s;
			this._l = hsl._l;
		}


		// Methods

		public void ShiftHueUp(double value)
		{
			// Wraps once past 1, e.g. 0.8 shifted by 0.3 becomes 0.1; exactly 1.0 is kept.
			_h += value;
			if(_h > 1.0)
				_h--;
		}

		public void ShiftHueDown(double value)
		{
			_h -= value;
			if(_h < 0.0)
				_h++;
		}

		/// <summary>
		/// Maps L from 0..1 onto minBrightness..1, e.g. minimum 0.5 and L 0.2 give 0.5 + 0.5 * 0.2
		/// = 0.6.
		/// </summary>
		public void LightenColor(double minBrightness)
		{
			if(minBrightness < 0)
				minBrightness = 0;
			if(minBrightness > 1)
				minBrightness = 1;
			L = minBrightness + (1 - minBrightness) * L;
		}

		public void ReverseHue()
		{
			ShiftHueUp(0.5);
		}

		public void RestrictMinSaturation(double minValue, 
			bool restrictZeroValue)
		{
			// With restrictZeroValue false, grays (S of 0) keep no saturation.
			if(!restrictZeroValue && S == 0.0)
				return;

			// Maps S onto minValue..1; e.g. minimum 0.4 and S 0.5 give 0.7, so any S below 1 is
			// raised when minValue is positive.
			double newS = minValue + S * (1.0 - minValue);
			if(S < newS)
				S = newS;
		}

		public void RestrictMaxSaturation(double maxValue, 
			bool restrictZeroValue)
		{
			if(!restrictZeroValue && S == 0.0)
				return;

			// Simplifies to S * maxValue, e.g. maximum 0.5 and S 0.8 give 0.4.
			double newS = 1.0 - (1.0 - maxValue + (1.0 - S) * maxValue);
			if(S > newS)
				S = newS;
		}

		public void RestrictMinBrightness(double minValue)
		{
			double newL = minValue + L * (1.0 - minValue);
			if(L < newL)
				L = newL;
		}

		public void RestrictMaxBrightness(double maxValue)
		{
			// Simplifies to L * maxValue, scaling brightness down proportionally.
			double newL = 1.0 - (1.0 - maxValue + (1.0 - L) * maxValue);
			if(L > newL)
				L = newL;
		}

		/// <summary>
		/// Clamps L into minValue..maxValue; equal bounds force L to that value and reversed bounds
		/// leave L alone.
		/// </summary>
		public void RestrictBrightnessToBright(double minValue, double maxValue)
		{
			if(minValue > maxValue)
				return;
			else if(minValue == maxValue)
			{
				L = minValue;
				return;
			}
			if(L < minValue)
				L = minValue;
			if(L > maxValue)
				L = maxValue;
		}

		public void RestrictBrightnessToDark(double minValue, double maxValue)
		{
			if(minValue > maxValue)
				return;				
			else if(minValue == maxValue)
			{
				L = minValue;
				return;
			}

			if(L > maxValue)
				L = maxValue;
			if(L < minValue)
				L = minValue;
		}

		/// <summary>
		/// Clamps S into minValue..maxValue under the same bound rules as the brightness clamps,
		/// after the gray check.
		/// </summary>
		public void RestrictSaturationToGray(double minValue, double maxValue, 
			bool restrictZeroValue)
		{
			if(!restrictZeroValue && S == 0.0)
				return;

			if(minValue > maxValue)
				return;
			else if(minValue == maxValue)
			{
				S = minValue;
				return;
			}
			if(S < minValue)
				S = minValue;
			if(S > maxValue)
				S = maxValue;
		}

		public void RestrictSaturationToColor(double minValue, double maxValue, 
			bool restrictZeroValue)
		{
			if(!restrictZeroValue && S == 0.0)
				return;

			if(minValue > maxValue)
				return;
			else if(minValue == maxValue)
			{
				S = minValue;
				return;
			}

			if(S > maxValue)
				S = maxValue;
			if(S < minValue)
				S = minValue;
		}

		/// <summary>
		/// If the hue's factor times S exceeds 1, sets Chroma to 1, i.e. S becomes 1 / factor; at
		/// hue 0 the factor is 2, so S 0.8 (product 1.6) becomes 0.5.
		/// </summary>
		public void RestrictToMaxChroma()
		{
			int i = Convert.ToInt32(Math.Round(_h * 100));
			if(ChromaFromHue[i] * _s > 1)
				Chroma = 1;
		}


		// Properties
		public int A
		{
			get {return _a;}
			set {_a = value;}
		}

		public double H
		{
			get {return _h;}
			set
			{
				_h = value;
				_h = _h > 1 ? 1 : _h < 0 ? 0 : _h;
			}
		}

		public double Chroma //Colourfulness
		{
			get 
			{
				// Chroma is S times the table factor for the hue rounded to hundredths.
				int index = Convert.ToInt32(Math.Round(_h * 100));
				return ChromaFromHue[index] * _s;
			}
			set 
			{
				if(value > 1)
					value = 1;
				if(value < 0)
					value = 0;
				int index = Convert.ToInt32(Math.Round(_h * 100));
				// Inverse of the getter: at hue 0.5 the factor is 1, so S equals the chroma value.
				_s = value / ChromaFromHue[index];
			}
		}

		public double S
		{
			get {return _s;}
			set
			{
				_s = value;
				_s = _s > 1 ? 1 : _s < 0 ? 0 : _s;
			}
		}

		public double L
		{
			get {return _l;}
			set
			{
				_l = value;
				_l = _l > 1 ? 1 : _l < 0 ? 0 : _l;
			}
		}

		/// <summary>
		/// Truncates toward zero, then adds one when the hundredths part is 50 or more: 127.5 gives
		/// 128 and 127.49 gives 127. For negative input the remainder is negative, so it never adds
		/// one.
		/// </summary>
		static int Round(double val)
		{
			//The Round functions don't seem to work, 
			//so I'm doing it manually.
			int rval = (int) val;
			int hundredVal = (int) (val * 100.0);
			if(hundredVal % 100 >= 50)
				rval++;
			
			return rval;
		}

		//Static Methods
		public static Color SetSaturation(Color c, double Saturation)
		{
			HSL hsl = RGB_to_HSL(c);
			hsl.S = Saturation;
			return HSL_to_RGB(hsl);
		}

		public static Color SetBS(Color c, double brightness, double saturation)
		{
			HSL hsl = RGB_to_HSL(c);
			hsl.L = brightness;
			// A requested saturation of 0 is always applied, but a nonzero one only when the
			// source already has saturation; a gray source stays gray.
			if((saturation != 0 && hsl.S != 0) || saturation == 0)
				hsl.S = saturation;
			return HSL_to_RGB(hsl);
		}

		public static Color SetBrightness(Color c, double brightness)
		{
			HSL hsl = RGB_to_HSL(c);
			hsl.L = brightness;
			return HSL_to_RGB(hsl);
		}

		public static Color SetHue(Color c, double Hue)
		{
			HSL hsl = RGB_to_HSL(c);
			hsl.H = Hue;
			return HSL_to_RGB(hsl);
		}

		public static HSL RGB_to_HSL(System.Windows.Media.Color c)
		{	
            return RGB_to_HSL(c.A, c.R, c.G, c.B);
		}

		/// <summary>
		/// Example: (255, 128, 0) gives max 255, min 0, L 1, S 1, piece 60/255, and red is max with
		/// g &gt;= b, so H = (60/255 * 128) / 360, about 0.0837.
		/// </summary>
		public static HSL RGB_to_HSL(byte a,byte r,byte g,byte b)
		{		
            HSL hsl = new HSL();
			int max, min;
			//Get the Max and Min values.
			if(r > g)
			{
				max = r;
				min = g;
			}
			else
			{
				max = g;
				min = r;
			}
			// Once b exceeds max it cannot also be below min, so the else branch is enough.
			if(b > max)
				max = b;
			else if(b < min)
				min = b;
			
			int span = max - min;

			//Calculate the luminosity
			hsl.L = ((double)max / 255.0);

			//Calculate Saturation
			if(max == 0)
				hsl.S = 0;
			else
				hsl.S = (double)span / (double)max;

			double piece;

			// Equal channels give span 0; piece 0 then makes every hue term 0, avoiding a division
			// by zero.
			if(span == 0)
				piece = 0;
			else
				piece = 60.0 / (double)span;

			if(max == r)
			{
				// When red is max and green is below blue the angle is negative, so 360 is added
				// to keep H in 0..1.
				if(g < b)
					hsl.H = (360.0 + piece * (double)(g - b)) / 360.0;
				else
					hsl.H = (piece * (double)(g - b))/360.0;
			}
			else if(max == g)
				hsl.H = (120.0 + piece * (double)(b - r)) / 360.0;
			else if(max == b)
				hsl.H = (240.0 + piece * (double)(r - g)) / 360.0;
			else
				hsl.H = 0;

			hsl.A = a;
			return hsl;
		}


		public static HSL RGB_to_HSL(Color c)
		{			
			return RGB_to_HSL(c.A,c.R,c.G,c.B);
		}

		public static Color HSL_to_RGB(HSL hsl)
		{			
			int max, min, otherVal, median;

			// max recovers the largest channel from L, and min is max scaled by (1 - S), undoing
			// RGB_to_HSL.
			max = Round(hsl.L * 255.0);

			min = Round((1.0 - hsl.S) * (hsl.L / 1.0) * 255.0);

			double pieceValue = (max - min) / 255.0;


			// Each sixth of the hue range fixes one channel at max and one at min and moves the
			// third linearly. Example: H 0.0837, L 1, S 1 gives median Round(0.0837 * 255 * 6),
			// which is 128, so (255, 128, 0) comes back.
			if(hsl.H >= 0 && hsl.H <= 1.0/6.0)
			{
				median = Round(((hsl.H - 0) * pieceValue) * 255.0 * 6 + min);
				return Color.FromArgb(hsl.A, max, median, min);
			}
			if(hsl.H <= 1.0/3.0)
			{
				otherVal = Round(-((hsl.H - (1.0/6.0)) * pieceValue) * 255.0 * 6 + max);
				return Color.FromArgb(hsl.A, otherVal, max, min);
			}
			if (hsl.H <= 0.5)
			{
				median = Round(((hsl.H - (1.0/3.0)) * pieceValue) * 255.0 * 6 + min);
				return Color.FromArgb(hsl.A, min, max, median);
			}
			if(hsl.H <= 2.0/3.0)
			{
				otherVal = Round(-((hsl.H - (0.5)) * pieceValue) * 255.0 * 6 + max);
				return Color.FromArgb(hsl.A, min, otherVal, max);
			}
			if(hsl.H <= 5.0/6.0)
			{
				median = Round(((hsl.H - (2.0/3.0)) * pieceValue) * 255.0 * 6 + min);
				return Color.FromArgb(hsl.A, median, min, max);
			}
			if(hsl.H <= 1.0)
			{
				otherVal = Round(-((hsl.H - (5.0/6.0)) * pieceValue) * 255.0 * 6 + max);
				return Color.FromArgb(
					hsl.A, max, min, otherVal);
			}
			// Reached only for a hue outside 0..1, giving black with the stored alpha.
			return Color.FromArgb(hsl.A,0,0,0);
		}

		/// <summary>
		/// Same sector computation as the HSL overload, taking alpha and components directly.
		/// </summary>
		public static Color HSL_to_RGB(
			int a, double h, double s, double l)
		{			
			int max, min, otherVal, median;

			max = Round(l * 255.0);

			min = Round((1.0 - s) * (l / 1.0) * 255.0);

			double pieceValue = (max - min) / 255.0;


			if(h >= 0 && h <= 1.0/6.0)
			{
				median = Round(((h - 0) * pieceValue) * 255.0 * 6 + min);
				return Color.FromArgb(a, max, median, min);
			}
			if(h <= 1.0/3.0)
			{
				otherVal = Round(-((h - (1.0/6.0)) * pieceValue) * 255.0 * 6 + max);
				return Color.FromArgb(a, otherVal, max, min);
			}
			if (h <= 0.5)
			{
				median = Round(((h - (1.0/3.0)) * pieceValue) * 255.0 * 6 + min);
				return Color.FromArgb(a, min, max, median);
			}
			if(h <= 2.0/3.0)
			{
				otherVal = Round(-((h - (0.5)) * pieceValue) * 255.0 * 6 + max);
				return Color.FromArgb(a, min, otherVal, max);
			}
			if(h <= 5.0/6.0)
			{
				median = Round(((h - (2.0/3.0)) * pieceValue) * 255.0 * 6 + min);
				return Color.FromArgb(a, median, min, max);
			}
			if(h <= 1.0)
			{
				otherVal = Round(-((h - (5.0/6.0)) * pieceValue) * 255.0 * 6 + max);
				return Color.FromArgb(
					a, max, min, otherVal);
			}
			// This fallback uses the three-argument FromArgb, so it is opaque black and ignores a.
			return Color.FromArgb(0,0,0);
		}
	}
}
