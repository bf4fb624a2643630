/*
 * Holds a serializable record of which camera, background and sprite animations to play, whether
 * each one loops, and a wait value. The parameterless constructor gives empty names, no looping
 * and a zero wait, and the second constructor copies every field from another instance.
 */
namespace CoreSystem.AdvSystem
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ViewAnimeData {

        [DataMember]
        public string camera_anime;
        [DataMember]
        public string bg_anime;
        [DataMember]
        public string sprite_anime;
        [DataMember]
        public bool camera_anime_loop;
        [DataMember]
        public bool bg_anime_loop;
        [DataMember]
        public bool sprite_anime_loop;
        [DataMember]
        public int anime_wait;

        public ViewAnimeData() {
            camera_anime = "";
            bg_anime = "";
            sprite_anime = "";
            camera_anime_loop = false;
            bg_anime_loop = false;
            sprite_anime_loop = false;
            anime_wait = 0;
        }

        /// <summary>
        /// Every field is a string, bool or int, so the copy shares nothing mutable with d; a null
        /// d throws NullReferenceException.
        /// </summary>
        public ViewAnimeData(ViewAnimeData d) {
            camera_anime = d.camera_anime;
            bg_anime = d.bg_anime;
            sprite_anime = d.sprite_anime;
            camera_anime_loop = d.camera_anime_loop;
            bg_anime_loop = d.bg_anime_loop;
            sprite_anime_loop = d.sprite_anime_loop;
            anime_wait = d.anime_wait;
        }
    }
}
