using System;

/// <summary>
/// Gaussian blur of a grey-level image (values[x, y]) with the given sigma, done as a horizontal
/// then a vertical pass of a kernel three sigmas wide on each side.
/// </summary>
public static class Gaussian
{
	public static float[,] GaussianConvolution(float[,] values, float sigma)
	{
		if (sigma <= 0.0f) return values;
		int width = values.GetLength(0);
		int height = values.GetLength(1);
		int radius = (int)Math.Ceiling(sigma * 3.0f);
		float[] kernel = new float[radius * 2 + 1];
		float sum = 0.0f;
		for (int i = -radius; i <= radius; i++)
		{
			kernel[i + radius] = (float)Math.Exp(-(i * i) / (2.0 * sigma * sigma));
			sum += kernel[i + radius];
		}
		for (int i = 0; i < kernel.Length; i++) kernel[i] /= sum;

		float[,] temp = new float[width, height];
		float[,] result = new float[width, height];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				float v = 0.0f;
				for (int k = -radius; k <= radius; k++)
				{
					int xx = x + k;
					if (xx >= 0 && xx < width) v += values[xx, y] * kernel[k + radius];
				}
				temp[x, y] = v;
			}
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				float v = 0.0f;
				for (int k = -radius; k <= radius; k++)
				{
					int yy = y + k;
					if (yy >= 0 && yy < height) v += temp[x, yy] * kernel[k + radius];
				}
				result[x, y] = v;
			}
		return result;
	}
}
