/*
 * Resizes a texture in place. It samples the old pixels with bilinear interpolation into a new
 * buffer, then reinitializes the texture at the new size and uploads the buffer.
 */
using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// テクスチャの画素をその場で拡大縮小する（セーブのサムネイル用）
    /// </summary>
    public static class TextureScale
    {
        /// <summary>
        /// 双線形補間で newWidth x newHeight に作り直す
        /// </summary>
        public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
        {
            int w = tex.width;
            int h = tex.height;
            Color[] dst = new Color[newWidth * newHeight];
            Color[] src = tex.GetPixels();
            // 端の画素の中心どうしを合わせる
            float rx = (float)(w - 1) / (newWidth - 1);
            float ry = (float)(h - 1) / (newHeight - 1);
            for (int y = 0; y < newHeight; y++)
            {
                float fy = y * ry;
                // Min keeps the last row or column reading itself instead of past the edge; there
                // t is 0.
                int y0 = Mathf.Min((int)fy, h - 1);
                int y1 = Mathf.Min(y0 + 1, h - 1);
                float ty = fy - y0;
                for (int x = 0; x < newWidth; x++)
                {
                    float fx = x * rx;
                    int x0 = Mathf.Min((int)fx, w - 1);
                    int x1 = Mathf.Min(x0 + 1, w - 1);
                    float tx = fx - x0;
                    Color top = Color.LerpUnclamped(src[y0 * w + x0], src[y0 * w + x1], tx);
                    Color bottom = Color.LerpUnclamped(src[y1 * w + x0], src[y1 * w + x1], tx);
                    dst[y * newWidth + x] = Color.LerpUnclamped(top, bottom, ty);
                }
            }
            // The source pixels were read before this point, because reinitializing replaces the
            // texture's pixel data.
            tex.Reinitialize(newWidth, newHeight);
            tex.SetPixels(dst);
            tex.Apply();
        }
    }
}
