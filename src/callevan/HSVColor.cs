/*
 * Converts a Unity Color to a hue of 0 to 359 plus byte saturation and value, and back again with
 * color(). The constructor finds the largest and smallest channel, floors value and saturation
 * onto 0 to 255, and derives the hue from which channel is smallest. color() rebuilds RGB from the
 * 60-degree sector of the hue. Alpha is carried through unchanged in a private field.
 */
using UnityEngine;

namespace callevan
{
	/*
	 * HSV色空間の色クラス.
	 * h:0~360
	 * s:0~255
	 * v:0~255
	 */
	public class HSVColor {
		private const float byteMax = 255f;

		public byte s;
		public byte v;
		public ushort h;
		private float a;

		public HSVColor() {}

		public HSVColor(Color col) {
			float r = col.r;
			float g = col.g;
			float b = col.b;

			float max = Mathf.Max(r, Mathf.Max(g, b));
			float min = Mathf.Min(r, Mathf.Min(g, b));

			this.v = (byte)Mathf.FloorToInt(HSVColor.byteMax * max);
			this.s = (byte)Mathf.FloorToInt(HSVColor.byteMax * ((max - min) / max));
			if(max == min) {
				this.h = 0;
			}
			else if(r == min) {
				// Pure green (0,1,0) lands here: 60 * (3 + (0 - 1) / 1) = 120, and pure blue gives
				// 240.
				this.h = (ushort)( 60f * (3f + (b - g) / (max - min)));
			}
			else if(g == min) {
				this.h = (ushort)( 60f * (5f + (r - b) / (max - min)));
			}
			else {
				this.h = (ushort)( 60f * (1f + (g - r) / (max - min)));
			}
			if(this.h >= 360) {
				// Pure red takes the g == min branch and yields 60 * (5 + 1) = 360, which is
				// folded here to 0.
				this.h -= 360;
			}

			this.a = col.a;
		}

		public Color color() {
			Color col;
			col = new Color();
			col.a = this.a;

			if(this.s == 0) {
				col.r = col.g = col.b = this.v / HSVColor.byteMax;
				return col;
			}

			int Hi = (int)this.h / 60;
			float f = this.h / 60f - Hi;

			float p = (this.v * (1f - (this.s / HSVColor.byteMax))) / HSVColor.byteMax;
			float q = (this.v * (1f - ((this.s / HSVColor.byteMax) * f))) / HSVColor.byteMax;
			float t = (this.v * (1f - ((this.s / HSVColor.byteMax) * (1f - f)))) / HSVColor.byteMax;

			switch(Hi) {
			case 0:
				col.r = this.v / HSVColor.byteMax; col.g = t; col.b = p;
				break;
			case 1:
				col.r = q; col.g = this.v / HSVColor.byteMax; col.b = p;
				break;
			case 2:
				col.r = p; col.g = this.v / HSVColor.byteMax; col.b = t;
				break;
			case 3:
				col.r = p; col.g = q; col.b = this.v / HSVColor.byteMax;
				break;
			case 4:
				col.r = t; col.g = p; col.b = this.v / HSVColor.byteMax;
				break;
			default:
				col.r = this.v / HSVColor.byteMax; col.g = p; col.b = q;
				break;
			}

			return col;
		}
	}
}
