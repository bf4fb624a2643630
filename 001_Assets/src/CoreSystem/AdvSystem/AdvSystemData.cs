/*
 * Defines the serializable data for an adventure scene script: a ViewControlRoot holds an ordered
 * list of cuts, each a ViewControlData describing the images, camera, text window, effects, audio,
 * choices and jump targets for one step. ViewControlDataLoad is the editable form, whose
 * constructors give most members non-null defaults. Its Optimization method turns it back into a
 * pruned ViewControlData that keeps only the enabled or non-empty parts, and GetAssets collects
 * the asset names a cut uses. Each data type has a default constructor and a copy constructor that
 * deep-copies its sub-objects, so copies share no mutable lists with their source. Labels are
 * found either by scanning the cuts or through a lazily built dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

namespace CoreSystem.AdvSystem {
	/// <summary>
	/// One cut of a scene. A plain instance can hold null members (bg3dimage, window, preEvent and
	/// others), so readers must check them before use.
	/// </summary>
	[DataContract]
	public class ViewControlData {
		/// <summary>
		/// Held in controlCall as its int value rather than as the enum type.
		/// </summary>
		public enum ControlCalls {
			StandBy,
			Call,
			Return,
			Calling
		}

		/// <summary>
		/// Leaves bg3dimage and window null, unlike ViewControlDataLoad. The clearJump call below
		/// is this class's version, so preEvent ends up null.
		/// </summary>
		public ViewControlData() {
			bg3dimage = null;
			mainimage = new List<ViewImageData>();
			subimage = new List<ViewImageData>();
			bgimage = new List<ViewImageData>();
			camrrapos = new ViewImageData();
			followCamera = 0;
			window_enable = false;
			window = null;

			effect = new ViewEffectsData();//effect排他処理
			clearJump();//labelname,jumpfile,jumplabel,jumpOtptionのクリア

			audio = new ViewAudioData();
			anime_enable = false;
			anime = new ViewAnimeData();
			select_enable = false;
			select = new List<ViewSelectData>();

			fileTag = "";
			cutTag = "";
			subTitle = "";
			controlCut = false;

			controlCall = (int)ControlCalls.StandBy;
			cutLine = 0;
		}



		/// <summary>
		/// Deep copy that skips images which are null or have an empty image string, so the copied
		/// lists can be shorter than the source. window, effect, preEvent and anime stay null when
		/// the source's are null. camrrapos, audio and select are copied without checks and must be
		/// non-null in d.
		/// </summary>
		public ViewControlData(ViewControlData d) {
			if (d.bg3dimage != null) bg3dimage = new ViewImageData(d.bg3dimage);
			bgimage = new List<ViewImageData>();
			foreach (var item in d.bgimage) {
				if (item != null && !string.IsNullOrEmpty(item.image)) bgimage.Add(new ViewImageData(item));
			}
			mainimage = new List<ViewImageData>();
			foreach (var item in d.mainimage) {
				if (item != null && !string.IsNullOrEmpty(item.image)) mainimage.Add(new ViewImageData(item));
			}
			subimage = new List<ViewImageData>();
			foreach (var item in d.subimage) {
				if (item != null && !string.IsNullOrEmpty(item.image)) subimage.Add(new ViewImageData(item));
			}
			camrrapos = new ViewImageData(d.camrrapos);
			followCamera = d.followCamera;
			window_enable = d.window_enable;
			if (d.window != null) window = new ViewTextData(d.window);
			if (d.effect != null) effect = new ViewEffectsData(d.effect);

			labelname = d.labelname;
			jumpfile = d.jumpfile;
			jumplabel = d.jumplabel;
			jumpOtption = d.jumpOtption;

			preWait = d.preWait;
			postWait = d.postWait;
			if (d.preEvent != null) preEvent = new ViewCallbackEventData(d.preEvent);

			audio = new ViewAudioData(d.audio);
			anime_enable = false;//最適化するまで無効
			if (d.anime != null) anime = new ViewAnimeData(d.anime);
			select_enable = d.select_enable;
			select = new List<ViewSelectData>();
			for (int i = 0; i < d.select.Count; i++) {
				select.Add(new ViewSelectData(d.select[i]));
			}

			fileTag = d.fileTag;
			cutTag = d.cutTag;
			subTitle = d.subTitle;
			controlCut = d.controlCut;
			controlCall = d.controlCall;
			cutLine = d.cutLine;
		}
		//---
		public void clearJump() {
			labelname = "";
			jumpfile = "";
			jumplabel = "";
			jumpOtption = "";
			preWait = 0;
			postWait = 0;
			preEvent = null;
		}
		/// <summary>
		/// Drops the movement keyframes of every image and the camera. The three lists and
		/// camrrapos must be non-null; null entries inside the lists are skipped.
		/// </summary>
		public void clearMove() {
			for (int i = 0; i < mainimage.Count; i++) {
				if (mainimage[i] != null) mainimage[i].clearMove();
			}
			for (int i = 0; i < subimage.Count; i++) {
				if (subimage[i] != null) subimage[i].clearMove();
			}
			for (int i = 0; i < bgimage.Count; i++) {
				if (bgimage[i] != null) bgimage[i].clearMove();
			}
			camrrapos.clearMove();
		}
		/// <summary>
		/// subTitle is a ';'-separated list, and entry 0 is the fallback. For "Hello;Hola;" n=1
		/// gives "Hola", n=2 hits an empty entry and gives "Hello", and n=5 is out of range and
		/// gives "Hello". subTitle must not be null, or Split throws.
		/// </summary>
		public string GetSubtitle(int n) {
			string[] title = subTitle.Split(';');
			string ar = title[0];
			if (n > 0 && n < title.Length) {
				if (!string.IsNullOrEmpty(title[n])) ar = title[n];
			}
			return ar;
		}

		[DataMember] public ViewImageData bg3dimage;
		[DataMember] public List<ViewImageData> mainimage;
		[DataMember] public List<ViewImageData> subimage;
		[DataMember] public List<ViewImageData> bgimage;
		/// <summary>
		/// Every constructor path sets this, and clearMove dereferences it without a check, so it
		/// is expected to be non-null.
		/// </summary>
		[DataMember] public ViewImageData camrrapos;
		[DataMember] public int followCamera;
		[DataMember] public bool window_enable;
		[DataMember] public ViewTextData window;
		[DataMember] public ViewAudioData audio;
		[DataMember] public bool anime_enable;
		[DataMember] public ViewAnimeData anime;
		[DataMember] public bool select_enable;
		[DataMember] public List<ViewSelectData> select;
		[DataMember] public ViewEffectsData effect;
		[DataMember] public string labelname;
		[DataMember] public string jumpfile;
		[DataMember] public string jumplabel;
		[DataMember] public string jumpOtption;
		[DataMember] public ViewCallbackEventData preEvent;
		[DataMember] public float preWait;
		[DataMember] public float postWait;
		[DataMember] public bool controlCut;

		[DataMember] public string fileTag;
		[DataMember] public string cutTag;
		[DataMember] public string subTitle;

		/// <summary>
		/// Stores a ControlCalls value as an int.
		/// </summary>
		[DataMember] public int controlCall;
		[DataMember] public int cutLine;
	}
	/// <summary>
	/// Before each constructor body here, the base default constructor runs. That supplies
	/// camrrapos, audio, followCamera, window_enable, the jump fields and the waits; the bodies
	/// then replace the members the base leaves null.
	/// </summary>
	[DataContract]
	public class ViewControlDataLoad : ViewControlData {
		public ViewControlDataLoad() {
			bg3dimage = new ViewImageData();
			bgimage = new List<ViewImageData>();
			mainimage = new List<ViewImageData>();
			subimage = new List<ViewImageData>();
			window = new ViewTextData();

			effect = new ViewEffectsData();//effect排他処理
			preEvent = new ViewCallbackEventData();

			anime = new ViewAnimeData();
			select = new List<ViewSelectData>();

			fileTag = "";
			cutTag = "";
			subTitle = "";
			controlCut = false;

			controlCall = (int)ControlCalls.StandBy;
			cutLine = 0;
		}
		/// <summary>
		/// Same image filtering as the base copy constructor. A null bg3dimage becomes a default
		/// one, and window always gets an instance because the ViewTextData copy constructor
		/// accepts null. anime_enable is kept from d here rather than forced off.
		/// </summary>
		public ViewControlDataLoad(ViewControlData d) {
			if (d.bg3dimage != null) bg3dimage = new ViewImageData(d.bg3dimage); else bg3dimage = new ViewImageData();
			bgimage = new List<ViewImageData>();
			foreach (var item in d.bgimage) {
				if (item != null && !string.IsNullOrEmpty(item.image)) bgimage.Add(new ViewImageData(item));
			}
			mainimage = new List<ViewImageData>();
			foreach (var item in d.mainimage) {
				if (item != null && !string.IsNullOrEmpty(item.image)) mainimage.Add(new ViewImageData(item));
			}
			subimage = new List<ViewImageData>();
			foreach (var item in d.subimage) {
				if (item != null && !string.IsNullOrEmpty(item.image)) subimage.Add(new ViewImageData(item));
			}
			camrrapos = new ViewImageData(d.camrrapos);
			followCamera = d.followCamera;
			window_enable = d.window_enable;
			window = new ViewTextData(d.window);
			effect = new ViewEffectsData(d.effect);

			labelname = d.labelname;
			jumpfile = d.jumpfile;
			jumplabel = d.jumplabel;
			jumpOtption = d.jumpOtption;

			preWait = d.preWait;
			postWait = d.postWait;
			if (d.preEvent != null) preEvent = new ViewCallbackEventData(d.preEvent);

			audio = new ViewAudioData(d.audio);
			anime_enable = d.anime_enable;
			anime = new ViewAnimeData(d.anime);
			select_enable = d.select_enable;
			select = new List<ViewSelectData>();
			for (int i = 0; i < d.select.Count; i++) {
				select.Add(new ViewSelectData(d.select[i]));
			}

			fileTag = d.fileTag;
			cutTag = d.cutTag;
			subTitle = d.subTitle;
			controlCut = d.controlCut;
			controlCall = d.controlCall;
			cutLine = d.cutLine;
		}
		/// <summary>
		/// Builds a compact ViewControlData. Images are kept only when enable is true, and
		/// bg3dimage only when its image is non-empty (otherwise it stays null). The window is kept
		/// only when window_enable is set, with its face and faceeffect dropped when
		/// faceimage_enable is false. preEvent is kept only when func is non-empty. Select entries
		/// are kept only when select_enable is set. When anime_enable is false the result keeps the
		/// default ViewAnimeData from its constructor. Effects and audio go through their own
		/// Optimization methods.
		/// </summary>
		public ViewControlData Optimization() {
			ViewControlData opt = new ViewControlData();
			if (!string.IsNullOrEmpty(bg3dimage.image)) opt.bg3dimage = new ViewImageData(bg3dimage);
			foreach (var item in bgimage) {
				if (item != null && item.enable) opt.bgimage.Add(new ViewImageData(item));
			}
			foreach (var item in mainimage) {
				if (item != null && item.enable) opt.mainimage.Add(new ViewImageData(item));
			}
			foreach (var item in subimage) {
				if (item != null && item.enable) opt.subimage.Add(new ViewImageData(item));
			}
			opt.camrrapos = new ViewImageData(camrrapos);
			opt.followCamera = followCamera;
			opt.window_enable = window_enable;
			if (window_enable) {
				opt.window = new ViewTextData(window);
				if (!opt.window.faceimage_enable) { opt.window.face = null; opt.window.faceeffect = null; }
			}
			opt.effect = ViewEffectsData.Optimization(effect);

			opt.labelname = labelname;
			opt.jumpfile = jumpfile;
			opt.jumplabel = jumplabel;
			opt.jumpOtption = jumpOtption;

			opt.preWait = preWait;
			opt.postWait = postWait;
			if (preEvent != null && !string.IsNullOrEmpty(preEvent.func)) opt.preEvent = new ViewCallbackEventData(preEvent);

			opt.audio = ViewAudioData.Optimization(audio);
			opt.anime_enable = anime_enable;
			if (anime_enable) opt.anime = new ViewAnimeData(anime);
			opt.select_enable = select_enable;
			if (select_enable) {
				for (int i = 0; i < select.Count; i++) {
					opt.select.Add(new ViewSelectData(select[i]));
				}
			}

			opt.fileTag = fileTag;
			opt.cutTag = cutTag;
			opt.subTitle = subTitle;
			opt.controlCut = controlCut;
			opt.controlCall = controlCall;
			opt.cutLine = cutLine;

			return opt;
		}

		/// <summary>
		/// Stores the name up to its first dot, without duplicates. "bg/room.png" adds "bg/room",
		/// and "a.b.png" adds only "a". Null or empty names are ignored; Contains makes each call a
		/// linear scan of db.
		/// </summary>
		public void AddAssets(List<string> db, string fn) {
			if (string.IsNullOrEmpty(fn)) return;
			string n = fn.Split('.')[0];
			if (!db.Contains(n)) db.Add(n);
		}
		/// <summary>
		/// Gathers every asset name this cut references into db. Background and sub images use
		/// their image name directly. Main images that carry a tag are resolved through
		/// xdb.GetCharFile; the window face likewise goes through xdb.GetCharFaceFile when tagged.
		/// Only enabled images count, but bg3dimage and the face are added whatever their enable
		/// flags. bg3dimage, effect, window, window.face and the audio bgm, voice and voiceback
		/// entries are dereferenced directly and must be non-null.
		/// </summary>
		public void GetAssets(List<string> db, XmlDataBase xdb) {
			AddAssets(db, bg3dimage.image);
			foreach (var item in bgimage) {
				if (item != null && item.enable) AddAssets(db, item.image);
			}
			foreach (var item in mainimage) {
				if (item != null && item.enable) {
					if (!string.IsNullOrEmpty(item.tag)) {
						string f = xdb.GetCharFile(item);
						AddAssets(db, f);
					} else {
						AddAssets(db, item.image);
					}
				}
			}
			foreach (var item in subimage) {
				if (item != null && item.enable) AddAssets(db, item.image);
			}
			AddAssets(db, effect.fixdis_image);
			AddAssets(db, effect.fix_mask);
			AddAssets(db, effect.fix_image);
			AddAssets(db, effect.transfx_mask);

			if (!string.IsNullOrEmpty(window.face.tag)) {
				string f = xdb.GetCharFaceFile(window.face);
				AddAssets(db, f);
			} else {
				AddAssets(db, window.face.image);
			}
			AddAssets(db, audio.bgm.file);
			AddAssets(db, audio.voice.file);
			AddAssets(db, audio.voiceback.file);
		}

		/// <summary>
		/// Hides the base clearJump. It leaves preEvent as an empty instance, not null, so
		/// Optimization's func check decides whether it survives.
		/// </summary>
		public void clearJump() {
			labelname = "";
			jumpfile = "";
			jumplabel = "";
			jumpOtption = "";
			preWait = 0;
			postWait = 0;
			preEvent = new ViewCallbackEventData();
		}

	}
	[DataContract]
	public class ViewControlRoot {
		[DataContract]
		public class LabelList {
			public LabelList() {
				label = "";
				index = 0;
			}
			public LabelList(int i, string l) {
				label = l;
				index = i;
			}
			public LabelList(LabelList d) {
				label = d.label;
				index = d.index;
			}
			[DataMember] public string label;
			[DataMember] public int index;
		}
		/// <summary>
		/// Clear works on the lists, so they have to exist before it is called.
		/// </summary>
		public ViewControlRoot() {
			cuts = new List<ViewControlData>();
			labelList = new List<LabelList>();
			assets = new List<string>();
			Clear();
		}
		/// <summary>
		/// Each cut is copied through the ViewControlData copy constructor, so images with empty
		/// names are dropped. The label cache is not copied and is rebuilt on first use.
		/// </summary>
		public ViewControlRoot(ViewControlRoot d) {
			cuts = new List<ViewControlData>();
			foreach (var item in d.cuts) {
				cuts.Add(new ViewControlData(item));
			}
			labelList = new List<LabelList>();
			foreach (var item in d.labelList) {
				labelList.Add(new LabelList(item));
			}
			fileName = d.fileName;
			fileTag = d.fileTag;
			fileEvent = d.fileEvent;
			count = d.count;
			assets = new List<string>(d.assets);
		}
		public void Clear() {
			cuts.Clear();
			labelList.Clear();
			fileName = "";
			fileTag = "";
			fileEvent = "";
			count = 0;
			assets.Clear();
		}
		/// <summary>
		/// Only appends to labelList. Neither seek method reads labelList; both search the cuts'
		/// labelname instead.
		/// </summary>
		public void setLabel(int i, string l) {
			labelList.Add(new LabelList(i, l));
		}
		/// <summary>
		/// A label starting with "Begin" always maps to cut 0. Otherwise this returns the first cut
		/// whose labelname matches exactly, and an unknown label also yields 0, so "not found" and
		/// "first cut" cannot be told apart. l must not be null.
		/// </summary>
		public int seekLabelIndex(string l) {
			if (l.IndexOf("Begin") == 0) {
				return 0;
			}
			int index = cuts.FindIndex(a => a.labelname == l);
			if (index == -1) {
				index = 0;

			}

			Debug.Log("seekLabelIndex(" + l + ")=" + index);
			return index;
		}

		[IgnoreDataMember]
		Dictionary<string, int> _LabelFindList;

		/// <summary>
		/// Built once on first access from the cuts' non-empty labelnames and never rebuilt, so
		/// cuts added or relabelled later are not reflected. Dictionary.Add throws if two cuts
		/// share a labelname. It is excluded from serialization.
		/// </summary>
		[IgnoreDataMember]
		public Dictionary<string, int> LabelFindList {
			get {
				if (_LabelFindList == null) {
					_LabelFindList = new Dictionary<string, int>();
					for (int i = 0; i < cuts.Count; i++) {
						if (!string.IsNullOrEmpty(cuts[i].labelname))
							_LabelFindList.Add(cuts[i].labelname, i);
					}
				}
				return _LabelFindList;
			}
		}
		/// <summary>
		/// Same results as seekLabelIndex for unique labels ("Begin" prefix or unknown gives 0),
		/// but uses the cached dictionary instead of a scan and does not log.
		/// </summary>
		public int seekLabelIndexD(string l) {
			if (l.IndexOf("Begin") == 0) {
				return 0;
			}
			int index = 0;

			if (LabelFindList.ContainsKey(l)) {
				index = LabelFindList[l];
			}

			return index;
		}
		/// <summary>
		/// Replaces every occurrence of f inside each background image name across all cuts. f must
		/// be non-empty, since string.Replace rejects an empty old value. Each image must be
		/// non-null.
		/// </summary>
		public void ReplaceBgImage(string f, string d) {
			for (int i = 0; i < cuts.Count; i++) {
				foreach (var item in cuts[i].bgimage) {
					if (item.image.Contains(f)) item.image = item.image.Replace(f, d);
				}
			}
		}
		/// <summary>
		/// fd holds from/to pairs at even/odd positions, applied in order to each image. A later
		/// pair sees earlier results: with {"a","b","b","c"}, an image "a" becomes "b" and then
		/// "c". An odd length fails when its last entry matches, because fd[j + 1] is out of range.
		/// </summary>
		public void ReplaceBgImage2(string[] fd) {
			for (int i = 0; i < cuts.Count; i++) {
				foreach (var item in cuts[i].bgimage) {
					for (int j = 0; j < fd.Length; j += 2) {
						if (item.image.Contains(fd[j])) item.image = item.image.Replace(fd[j], fd[j + 1]);
					}
				}
			}
		}

		/// <summary>
		/// Always the live number of cuts. The serialized count field is separate and is only
		/// copied or zeroed here.
		/// </summary>
		[IgnoreDataMember]
		public int Count {
			get {
				return cuts.Count;
			}
		}

		[DataMember] public string fileName;
		[DataMember] public string fileTag;

		[DataMember] public string fileEvent;
		[DataMember] public int count;
		[DataMember] public List<ViewControlData> cuts;
		[DataMember] public List<LabelList> labelList;
		[DataMember] public List<string> assets;
	}

	/// <summary>
	/// Placement and appearance of one image layer, plus its movement keyframes.
	/// </summary>
	[DataContract]
	public class ViewImageData {
		public ViewImageData() {
			id = 0;
			image = "";
			tag = "";
			transform = new TransformSerializer();
			enable = false;
			color = new ColorSerializer();
			bill = false;
			abs = 0;
			addimage = new string[] { "", "" };
			pivot = new Vector2Serialize(0.5f, 0.5f);
			flip = false;
			moveData = new List<ViewImageMoveData>();
		}
		/// <summary>
		/// Uses a left-middle pivot (0, 0.5), whereas the parameterless constructor centres it at
		/// (0.5, 0.5).
		/// </summary>
		public ViewImageData(string s) {
			id = 0;
			image = s;
			tag = "";
			transform = new TransformSerializer();
			enable = false;
			color = new ColorSerializer();
			bill = false;
			abs = 0;
			addimage = new string[] { "", "" };
			pivot = new Vector2Serialize(0f, 0.5f);
			flip = false;
			moveData = new List<ViewImageMoveData>();
		}
		/// <summary>
		/// d.addimage must have at least two entries, and only the first two are copied. The
		/// keyframes are deep-copied one by one.
		/// </summary>
		public ViewImageData(ViewImageData d) {
			id = d.id;
			image = d.image;
			tag = d.tag;
			transform = new TransformSerializer(d.transform);
			enable = d.enable;
			color = new ColorSerializer(d.color);
			bill = d.bill;
			abs = d.abs;
			addimage = new string[2];
			addimage[0] = d.addimage[0];
			addimage[1] = d.addimage[1];
			pivot = new Vector2Serialize(d.pivot);
			flip = d.flip;
			moveData = new List<ViewImageMoveData>();
			foreach (var item in d.moveData) {
				moveData.Add(new ViewImageMoveData(item));
			}
		}
		/// <summary>
		/// Assigns a new list instead of clearing the old one, so any other holder of the previous
		/// list keeps its entries.
		/// </summary>
		public void clearMove() {
			moveData = new List<ViewImageMoveData>();
		}
		[DataMember] public int id;//未使用
		[DataMember] public string tag;
		[DataMember] public string image;
		[DataMember] public TransformSerializer transform;

		[DataMember] public bool enable;
		[DataMember] public bool bill;
		[DataMember] public ColorSerializer color;
		[DataMember] public string[] addimage;
		[DataMember] public int abs;
		[DataMember] public Vector2Serialize pivot;
		[DataMember] public bool flip;
		[DataMember] public int efx;
		[DataMember] public List<ViewImageMoveData> moveData;
	}
	[DataContract]
	public class ViewImageMoveData {
		public ViewImageMoveData() {
			tag = "";
			transform = new TransformSerializer();
			color = new ColorSerializer();
			moveMode = 0;
			moveTime = 0f;
			moveDelay = 0f;
			moveLoop = 0;
			moveNext = false;
		}
		public ViewImageMoveData(ViewImageMoveData d) {
			tag = d.tag;
			transform = new TransformSerializer(d.transform);
			color = new ColorSerializer(d.color);
			moveMode = d.moveMode;
			moveTime = d.moveTime;
			moveDelay = d.moveDelay;
			moveLoop = d.moveLoop;
			moveNext = d.moveNext;
		}
		/// <summary>
		/// Turns an image's current tag, transform and color into a keyframe with zero timing and
		/// no loop.
		/// </summary>
		public ViewImageMoveData(ViewImageData d) {
			tag = d.tag;
			transform = new TransformSerializer(d.transform);
			color = new ColorSerializer(d.color);
			moveMode = 0;
			moveTime = 0f;
			moveDelay = 0f;
			moveLoop = 0;
			moveNext = false;
		}
		/// <summary>
		/// The result carries only this keyframe's transform and color. The other fields keep
		/// ViewImageData defaults: an empty image, enable false and a centred pivot.
		/// </summary>
		public ViewImageData getAvgViewImageData() {
			return new ViewImageData() {
				transform = new TransformSerializer(transform),
				color = new ColorSerializer(color)
			};
		}

		[DataMember] public string tag;
		[DataMember] public TransformSerializer transform;
		[DataMember] public ColorSerializer color;
		[DataMember] public int moveMode;
		[DataMember] public float moveTime;
		[DataMember] public float moveDelay;
		[DataMember] public int moveLoop;
		[DataMember] public bool moveNext;
	}
	[DataContract]
	public class ViewSelectData {
		/// <summary>
		/// id starts at -1 until a caller assigns one.
		/// </summary>
		public ViewSelectData() {

			text = "";
			id = -1;
			jumplabel = "";
			jumpfile = "";
			enable = false;
		}
		public ViewSelectData(ViewSelectData d) {
			id = d.id;
			text = d.text;
			jumplabel = d.jumplabel;
			jumpfile = d.jumpfile;
			enable = d.enable;
		}

		[DataMember] public int id;
		[DataMember] public string text;
		[DataMember] public string jumplabel;
		[DataMember] public string jumpfile;
		[DataMember] public bool enable;
	}
	[DataContract]
	public class ViewAudioData {
		[DataContract]
		public class ValueData {
			public ValueData() {
				Clear();
			}
			public ValueData(ValueData d) {
				file = d.file;
				delay = d.delay;
				next = d.next;
				restor = d.restor;
				tag = d.tag;
				channel = d.channel;
			}
			/// <summary>
			/// channel starts at -1; an empty file is what ViewAudioData.Optimization treats as
			/// unused.
			/// </summary>
			public void Clear() {
				file = "";
				delay = 0;
				next = false;
				restor = false;
				tag = "";
				channel = -1;
			}
			[DataMember] public string file;
			[DataMember] public float delay;
			[DataMember] public bool next;
			[DataMember] public bool restor;
			[DataMember] public string tag;
			[DataMember] public int channel;
		}

		public ViewAudioData() {
			Clear();
		}

		/// <summary>
		/// Replaces every channel with a fresh empty entry.
		/// </summary>
		public void Clear() {
			sound = new List<ValueData>();
			soundstop = false;
			voice = new ValueData();
			voicestop = false;
			voiceback = new ValueData();
			bgm = new ValueData();
			atoms = new ValueData();
			systemsound = new ValueData();
		}
		/// <summary>
		/// Unlike Clear, this keeps bgm, voiceback and atoms, and resets only the sound list, voice
		/// and systemsound along with both stop flags.
		/// </summary>
		public void Reset() {
			sound = new List<ValueData>();
			voice = new ValueData();
			systemsound = new ValueData();
			soundstop = false;
			voicestop = false;
		}

		/// <summary>
		/// bgm and the sound list are copied without checks. The other entries are copied only when
		/// present and otherwise stay null.
		/// </summary>
		public ViewAudioData(ViewAudioData d) {
			sound = new List<ValueData>();
			foreach (var item in d.sound) {
				sound.Add(new ValueData(item));
			}
			if (d.voice != null) voice = new ValueData(d.voice);
			if (d.voiceback != null) voiceback = new ValueData(d.voiceback);
			bgm = new ValueData(d.bgm);
			if (d.atoms != null) atoms = new ValueData(d.atoms);
			if (d.systemsound != null) systemsound = new ValueData(d.systemsound);
			soundstop = d.soundstop;
			voicestop = d.voicestop;
		}

		/// <summary>
		/// Works on a copy and nulls out voice, voiceback, atoms and systemsound when their file is
		/// empty. Those four must be non-null in c, so an already optimized result cannot be passed
		/// back in.
		/// </summary>
		public static ViewAudioData Optimization(ViewAudioData c) {
			ViewAudioData d = new ViewAudioData(c);
			d.voice = string.IsNullOrEmpty(d.voice.file) ? null : d.voice;
			d.voiceback = string.IsNullOrEmpty(d.voiceback.file) ? null : d.voiceback;
			d.atoms = string.IsNullOrEmpty(d.atoms.file) ? null : d.atoms;
			d.systemsound = string.IsNullOrEmpty(d.systemsound.file) ? null : d.systemsound;
			//d.bgm、d.soundは通知が必要なので削除しない
			return d;
		}

		[DataMember]
		public ValueData voice;//ボイス
		[DataMember]
		public bool voicestop;//ボイスを置き換える場合にはストップさせる
		[DataMember]
		public ValueData voiceback;//背景ボイス
		[DataMember]
		public ValueData bgm;//BGM
		[DataMember]
		public ValueData atoms;//エフェクトサウンド
		[DataMember]
		public List<ValueData> sound;//システムサウンド
		[DataMember]
		public bool soundstop;//サウンドを置き換える場合にはストップさせる
		[DataMember]
		public ValueData systemsound;//サウンド

	}
	[DataContract]
	public class ViewTextData {
		/// <summary>
		/// texts gets five null slots, and GetText treats a null slot as empty. str gets three
		/// empty strings.
		/// </summary>
		public ViewTextData() {
			namecolor = new ColorSerializer();
			texts = new string[5];
			name = "";
			tag = "";

			str = new string[3];
			str[0] = "";
			str[1] = "";
			str[2] = "";
			textsize = 24;
			textspeed = 1.03f;
			textcolor = new ColorSerializer();
			faceeffect = new ViewCameraEffectsData();
			face = new ViewImageData();
			faceimage_enable = false;//nameImage無効
			windowimage = 0;
			option = "";
		}
		/// <summary>
		/// Accepts null by copying a default instance. d.texts needs at least five entries and
		/// d.str at least three. faceeffect and face stay null when the source's are null.
		/// </summary>
		public ViewTextData(ViewTextData d) {
			if (d == null) d = new ViewTextData();
			namecolor = new ColorSerializer(d.namecolor);
			texts = new string[5];
			for (int i = 0; i < 5; i++) {
				texts[i] = d.texts[i];
			}
			name = d.name;
			tag = d.tag;
			str = new string[3];
			str[0] = d.str[0];
			str[1] = d.str[1];
			str[2] = d.str[2];
			textsize = d.textsize;
			textspeed = d.textspeed;
			textcolor = new ColorSerializer(d.textcolor);
			if (d.faceeffect != null) faceeffect = new ViewCameraEffectsData(d.faceeffect);
			if (d.face != null) face = new ViewImageData(d.face);
			faceimage_enable = d.faceimage_enable;//nameImage無効
			windowimage = d.windowimage;
			option = d.option;
		}
		/// <summary>
		/// Clears speaker and face settings but keeps the texts, str, size, speed, colors and
		/// faceeffect.
		/// </summary>
		public void Reset() {
			name = "";
			tag = "";
			face = new ViewImageData();
			faceimage_enable = false;//nameImage無効
			windowimage = 0;
			option = "";
		}

		/// <summary>
		/// Picks texts[n] when n is positive and that slot is non-empty, otherwise texts[0]. With
		/// {"Hi", "", "Salut", …}, n=1 gives "Hi" and n=2 gives "Salut". Negative n returns
		/// texts[0]; n must stay below the array length (five from the constructors).
		/// </summary>
		public string GetText(int n) {
			string ar = texts[0];
			if (n > 0) {
				if (!string.IsNullOrEmpty(texts[n])) ar = texts[n];
			}
			return ar;
		}

		[DataMember] public string[] str;
		[DataMember] public int textsize;
		[DataMember] public float textspeed;
		[DataMember] public ColorSerializer textcolor;
		[DataMember] public ColorSerializer namecolor;

		/// <summary>
		/// Has no DataMember, so it is not written by the data contract serializer and is not
		/// copied by the copy constructor.
		/// </summary>
		public string text;
		[DataMember] public string[] texts;

		[DataMember] public string name;

		[DataMember] public string tag;
		[DataMember] public ViewCameraEffectsData faceeffect;

		[DataMember] public ViewImageData face;
		[DataMember] public int windowimage;//Image ImageSetNum
		[DataMember] public bool faceimage_enable;

		/// <summary>
		/// Copied by the copy constructor but excluded from serialization.
		/// </summary>
		[IgnoreDataMember] public string option;
	}

}
