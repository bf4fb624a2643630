/*
 * Splits an asset name into its bundle, file and sub-asset parts, and carries a load's message and
 * error code back to the caller.
 */
namespace CoreSystem
{
    //---------------------------------------------------
    //アセット名 "bundle@file:sub" の分解と、ロード結果の受け渡し
    //  unitresource@bfs0030:bs0030 → bundle=unitresource file=bfs0030 sub=bs0030
    //  scenario/prologue           → bundle=scenario/prologue file=prologue（@ が無いときはバンドル＝アセット、名前はパスの最後）
    public class AssetBundleNames
    {
        public string bundle;
        public string file;
        public string sub;

        //ロード処理の結果
        public string message;
        public int error;

        public AssetBundleNames(string name)
        {
            //名前の無いとき(null)は空のバンドル名（ロードは見つからずに null を返す）
            bundle = name ?? "";
            sub = "";
            int at = bundle.IndexOf('@');
            // The colon is searched from the '@' onward, so in "a:b@c" the file is c and the
            // bundle is "a:b".
            int colon = bundle.IndexOf(':', at < 0 ? 0 : at);
            if (colon >= 0)
            {
                // Cutting at the colon first keeps at valid, since the colon lies after it.
                sub = bundle.Substring(colon + 1);
                bundle = bundle.Substring(0, colon);
            }
            if (at >= 0)
            {
                file = bundle.Substring(at + 1);
                bundle = bundle.Substring(0, at);
            }
            else
            {
                // Without '@', file is the text after the last '/', or the whole name when there
                // is none, because LastIndexOf gives -1.
                file = bundle.Substring(bundle.LastIndexOf('/') + 1);
            }
        }

        public AssetBundleNames(string bundle, string file) : this(bundle, file, "")
        {
        }

        public AssetBundleNames(string bundle, string file, string sub)
        {
            this.bundle = bundle;
            this.file = file;
            this.sub = sub;
        }
    }
}
