/*
 * Builds a tree of Item nodes describing folders and assets under a Resources folder and loads
 * those assets as SO_Resource. In the editor the tree comes from walking the disk; in a player it
 * comes from the resource.json text asset that Save writes while in the editor. Item paths are
 * relative to Resources and have no extension, the form Resources.Load takes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;

namespace ZalleRia {
public class ResourceService
{
	/// <summary>
	/// Pairs a loaded asset with the tree node it came from.
	/// </summary>
	public class Resource
	{
		public ResourceService.Item item;
		public SO_Resource resource;
		public Resource(SO_Resource resource_, ResourceService.Item item_)
		{
			item = item_;
			resource = resource_;
		}
	}


	public class Item
	{
		public enum ItemType
		{
			UNASSIGNED,
			FOLDER,
			ASSET
		}

		public ItemType type;



		public string resource_path = string.Empty;
		public string path = string.Empty;

		public string name = string.Empty;
		public string ext = string.Empty;

		public List<Item> children = new List<Item>();
		public Item parent;

		/// <summary>
		/// Rebuilds a node and, recursively, its children from the keys json() writes, setting each
		/// child's parent to this node.
		/// </summary>
		public Item(JSONNode n)
		{

			path = n["path"];
			ext = n["ext"];
			name = n["name"];
			type = typeFromString(n["type"]);
			resource_path = n["resource_path"];
			JSONArray arr = n["children"].AsArray;

			for(int i = 0;i<arr.Count;i++)
			{
				Item child = new Item(arr[i]);
				child.parent = this;
				children.Add(child);
			}

		}

		/// <summary>
		/// Reads a real file or folder path; a folder's constructor recurses through getChildren,
		/// so one call builds the whole subtree.
		/// </summary>
		public Item(string resource_path_)
		{
			
			resource_path = resource_path_;
			parse();

			if(this.type == ItemType.FOLDER)
				getChildren();
		}

		private ItemType typeFromString(string s)
		{
			if(s == "FOLDER")
				return ItemType.FOLDER;

			if(s == "ASSET")
				return ItemType.ASSET;

			return ItemType.UNASSIGNED;

		}

		/// <summary>
		/// Walks a slash path one segment per level; for example "Sfx/Hits/hit" finds folder Sfx,
		/// then calls child("Hits/hit") on it, and so on. A one-segment path matches any child by
		/// name, a longer one only a folder; no match gives null.
		/// </summary>
		public Item child(string searchpath)
		{
			string[] path = searchpath.Split('/');

			for(int i = 0;i<children.Count;i++)
			{
				if(path.Length == 1 && children[i].name == path[0])
					return children[i];

				if(children[i].type == ItemType.FOLDER && children[i].name == path[0])
				{
					string new_path = string.Empty;

					for(int k = 1; k<path.Length;k++)
					{
						if(k > 1)
							new_path+="/";

						new_path+= path[k];
					}

					return children[i].child(new_path);
				}
			}

			return null;
		}

		/// <summary>
		/// Counts only direct children; LoadChildren sizes its arrays with it.
		/// </summary>
		public int AssetCount
		{
			get
			{
				int c = 0; 
				for(int i = 0;i<children.Count;i++)
					if(children[i].type == ItemType.ASSET)
						c ++;

				return c;
			}	
		}

		public int FolderCount
		{
			get
			{
				int c = 0; 
				for(int i = 0;i<children.Count;i++)
					if(children[i].type == ItemType.FOLDER)
						c ++;

				return c;
			}	
		}


		private void parse()
		{
			string f = "/Resources/";
			int start = resource_path.IndexOf(f);
			// Example: ".../Assets/Resources/Audio/hit.wav" gives path "Audio/hit.wav" and name
			// "hit.wav", which become "Audio/hit" and "hit" below once ext "wav" is cut.
			path = resource_path.Substring(start + f.Length);

			string[] arr = resource_path.Split('/');
			this.name = arr[arr.Length-1];

			DirectoryInfo info = new DirectoryInfo(resource_path);

			// A folder is recognised by the Directory flag, whatever other attributes it carries.
			if((info.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
			{
				type = ItemType.FOLDER;
			}

			else
			{
				type = ItemType.ASSET;

				this.ext = extention(this.resource_path);
				this.path = remove_ext(this.path, "." + this.ext);
				this.name = remove_ext(this.name, "." + this.ext);
			}
		}

		/// <summary>
		/// Cuts the extension text off the end, when the text ends with it.
		/// </summary>
		private string remove_ext(string p, string e)
		{
			if(!p.EndsWith(e, System.StringComparison.Ordinal))
				return p;
			return p.Substring(0, p.Length - e.Length);
		}

		private static string extention(string p)
		{
			// Takes the last dot piece of the last segment, so "a/b.tar.gz" gives "gz"; a name
			// without a dot gives null.
			string[] path = p.Split('/');
			string[] arr = path[path.Length-1].Split('.');
			if(arr.Length > 1)
				return arr[arr.Length-1];

			return null;
		}

		public JSONNode json()
		{
			JSONNode to_return = JSON.Parse("{}");
			to_return["path"] = path;
			to_return["ext"] = ext;
			to_return["name"] = name;
			to_return["type"] = this.type.ToString();
			to_return["resource_path"] = this.resource_path;

			JSONArray children_array = new JSONArray();
			for(int i = 0; i<children.Count; i++)
				children_array[i] = children[i].json();

			to_return["children"] =  children_array;


			return to_return;
		}

		public string print()
		{
			// The root sits at no indent and each level below adds four spaces.
			string pr = this.name + "\n";
			for(int i =0;i<this.children.Count;i++)
				pr += children[i].printlevel(1);

			Debug.Log(pr);
			return pr;
		}

		public string printlevel(int level)
		{
			string pr = string.Empty;
			for(int i = 0;i<level;i++)
				pr+="    ";


			pr+= this.name + "\n";
			for(int i =0;i<this.children.Count;i++)
				pr+=children[i].printlevel(level+1);

			return pr;
		}

		public void getChildren()
		{
			// Folders are added before files, so children keep that order in the tree and in the
			// saved JSON.
			string[] foldernames = System.IO.Directory.GetDirectories (this.resource_path);
			for (int i = 0; i < foldernames.Length; i++) 
			{
				Item child_node = new Item(foldernames[i]);
				child_node.parent = this;
				this.children.Add(child_node);
			}

			string[] fileNames = System.IO.Directory.GetFiles (this.resource_path);
			for (int i = 0; i < fileNames.Length; i++) {
				string ext = Item.extention (fileNames [i]);
				// Unity .meta files sit beside every asset and are kept out of the tree, as is the
				// resource.json that Save writes.
				if (ext != "meta" && Path.GetFileName (fileNames [i]) != "resource.json") {
					Item child_node = new Item (fileNames [i]);
					child_node.parent = this;
					this.children.Add (child_node);
				}
			}

		}

	}

	public static Item Root(string root_folder)
	{
		Item root = null;
		if(Application.isEditor)
		{
			// Editor: walks the disk from Assets/Resources/root_folder.
			string fullpath = Application.dataPath + "/Resources/" + root_folder;
			root = new Item(fullpath);
		}

		else
		{
			string[] path = root_folder.Split('/');
			// Player: the JSON is looked up under the first path segment only, so "Audio/Sfx"
			// loads "Audio/resource" and then descends with child("Sfx").
			string filepath = path[0] + "/resource";
			TextAsset jsonfile  = Resources.Load(filepath) as TextAsset;
			JSONNode n = JSON.Parse(jsonfile.text);
			Item sourceTemplate = new Item(n);
			Debug.Log("ResourceService from json");

			if(path.Length == 1)
			{
				root = sourceTemplate;
				return root;
			}

			string new_s="";
			for(int i = 1; i < path.Length; i++)
			{
				if(i > 1)
					new_s += "/";
				new_s += path[i];
			}

			root = sourceTemplate.child(new_s);
		}

		return root;
	}

	public static void Save(string root_folder)
	{
		// In the editor Root walks the disk, so the saved tree reflects the current folder
		// contents.
		Item root = ResourceService.Root(root_folder);
		root.print();

		JSONNode to_save = root.json();
		string export = to_save.ToString();
		string fullpath = Application.dataPath + "/Resources/" + root_folder + "/resource.json";
		File.WriteAllText(fullpath, export);
	}

	/// <summary>
	/// Item.path is relative to Resources with no extension; the cast throws if the asset loaded is
	/// not an SO_Resource.
	/// </summary>
	public static SO_Resource Load(Item item)
	{ 
		return (SO_Resource)Resources.Load(item.path);

	}

	public static SO_Resource[] LoadChildren(Item item)
	{
		int count = item.AssetCount;

		SO_Resource[] ret = new SO_Resource[count];

		// j advances only on assets, so ret holds the assets in child order with no gaps.
		for(int i = 0, j = 0; i < item.children.Count; i ++)
		{
			if(item.children[i].type == ResourceService.Item.ItemType.ASSET)
			{
				ret[j] = Load(item.children[i]);
				j++;
			}
		}

		return ret;

	}

	public static Resource[] LoadChildrenResource(Item item)
	{
		int count = item.AssetCount;

		Resource[] ret = new Resource[count];

		for(int i = 0, j = 0; i < item.children.Count; i ++)
		{
			if(item.children[i].type == ResourceService.Item.ItemType.ASSET)
			{
				ret[j] = new Resource(Load(item.children[i]), item.children[i]);
				j++;
			}
		}

		return ret;

	}


	/// <summary>
	/// Looks among the item's siblings for a folder with the same name, such as folder "hit" beside
	/// asset "hit"; the item needs a parent, and no match gives null.
	/// </summary>
	public static Item Folder( Item item)
	{
		for(int i = 0 ;i<item.parent.children.Count;i++)
		{
			if(item.parent.children[i].type == ResourceService.Item.ItemType.FOLDER && item.name == item.parent.children[i].name)
				return item.parent.children[i];
		}

		return null;
	}

}
}
