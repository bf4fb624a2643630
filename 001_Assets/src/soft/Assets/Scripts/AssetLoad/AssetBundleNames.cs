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
            string b = name ?? "";
            string s = "";
            int at = b.IndexOf('@');
            int colon = b.IndexOf(':', at < 0 ? 0 : at);
            if (colon >= 0)
            {
                s = b.Substring(colon + 1);
                b = b.Substring(0, colon);
            }
            string f;
            if (at >= 0)
            {
                f = b.Substring(at + 1);
                b = b.Substring(0, at);
            }
            else
            {
                int slash = b.LastIndexOf('/');
                f = slash >= 0 ? b.Substring(slash + 1) : b;
            }
            Set(b, f, s);
        }

        public AssetBundleNames(string bundle, string file)
        {
            Set(bundle, file, "");
        }

        public AssetBundleNames(string bundle, string file, string sub)
        {
            Set(bundle, file, sub);
        }

        void Set(string b, string f, string s)
        {
            bundle = b ?? "";
            file = f ?? "";
            sub = s ?? "";
            message = "";
            error = 0;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(sub) ? bundle + "@" + file : bundle + "@" + file + ":" + sub;
        }
    }
}
