// Small replacement for the outside TileSystem code that cMapsLogic calls: Web-Mercator tiles of
// 256 pixels, a map 256 * 2^level pixels wide, latitude clipped to +-85.05112878 degrees.
using System;

namespace Microsoft.MapPoint
{
	public static class TileSystem
	{
		const double MaxLatitude = 85.05112878;

		static double Clip(double n, double min, double max) { return Math.Min(Math.Max(n, min), max); }

		static double MapSize(int level) { return 256.0 * Math.Pow(2, level); }

		public static void LatLongToPixelXY(double latitude, double longitude, int levelOfDetail, out int pixelX, out int pixelY)
		{
			double lat = Clip(latitude, -MaxLatitude, MaxLatitude) * Math.PI / 180;
			double x = (Clip(longitude, -180, 180) + 180) / 360;
			double y = 0.5 - Math.Log((1 + Math.Sin(lat)) / (1 - Math.Sin(lat))) / (4 * Math.PI);
			double size = MapSize(levelOfDetail);
			pixelX = (int)Clip(x * size + 0.5, 0, size - 1);
			pixelY = (int)Clip(y * size + 0.5, 0, size - 1);
		}

		public static void PixelXYToLatLong(int pixelX, int pixelY, int levelOfDetail, out double latitude, out double longitude)
		{
			double size = MapSize(levelOfDetail);
			double x = Clip(pixelX, 0, size - 1) / size - 0.5;
			double y = 0.5 - Clip(pixelY, 0, size - 1) / size;
			latitude = 90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI;
			longitude = 360 * x;
		}

		public static void TileXYToPixelXY(int tileX, int tileY, out int pixelX, out int pixelY)
		{
			pixelX = tileX * 256;
			pixelY = tileY * 256;
		}

		// Each digit picks a quadrant: bit 0 is x, bit 1 is y, from the coarsest level down.
		public static void QuadKeyToTileXY(string quadKey, out int tileX, out int tileY, out int levelOfDetail)
		{
			tileX = tileY = 0;
			levelOfDetail = quadKey.Length;
			for (int i = 0; i < levelOfDetail; i++)
			{
				int bit = 1 << (levelOfDetail - i - 1);
				int digit = quadKey[i] - '0';
				if (digit < 0 || digit > 3)
					throw new ArgumentException("Invalid QuadKey digit sequence.");
				if ((digit & 1) != 0)
					tileX |= bit;
				if ((digit & 2) != 0)
					tileY |= bit;
			}
		}
	}
}
