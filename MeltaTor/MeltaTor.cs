using System;
using System.Collections;
using System.Collections.Generic;
using MonoCross.Navigation;
#if MELTATOR
using Sharpen;

namespace MeltaTor
{

	public class SignupLoginData : LoginData
	{
		SignupLoginData (int accID, string email, string password, string displayName, string fullName, int regionID, string zip, string streetAddress, DateTime lastUpdate, string language, int countryID,
			int isPublic,					int detectLocation,					int shareFacebook, int shareTwitter, string locationName,					string photoName,					int teamplays, int challenges, 					int highScore,					int tools1, int tools2, int tools3, int adsStatus)
			: base (accID, email, password, displayName, fullName, regionID, zip, streetAddress, lastUpdate, language, countryID,isPublic,detectLocation,shareFacebook,shareTwitter,
					locationName,photoName,teamplays,challenges,highScore,tools1,tools2,tools3,adsStatus)
		{
		}
	}

	public class MenuItem
	{
		public MenuItem(string displayName, string itemType, string iconName, bool enabled)
		{
			DisplayName = displayName;
			ItemType =itemType;
			IconName= iconName;
			Enabled=enabled;		
			
		}
		public string DisplayName { get; set;}
		public string ItemType { get; set;}
		public string IconName { get; set;}
		public bool Enabled { get; set;}
	}
	
	public class Menus :List<MenuItem>
	{
		public LoginData login { get; set;}		
		public Menus ()
		{
		}
	}

		public class ProfileEditData
	{
		public LoginData loginData;
		public string Filename {get;set;}
		public int Orientation { get; set; }

		public ProfileEditData(LoginData loginData)
		{
			this.loginData = loginData;
			Filename="";					
		}		
		
	}

	public class Ranking
	{
		public int AccountID { get; set;}
		public string DisplayName { get; set;}
		public string PhotoLink { get; set;}
		public int RankType { get; set;}
		public int RowType { get; set;}
		public int Rank { get; set;}
		public int Points { get; set;}

		public Ranking(int accountID, string displayName, string photoLink, int rankType, int rowType, int rank, int points)
		{
			DisplayName = displayName;
			AccountID = accountID;
			PhotoLink = photoLink;
			RankType = rankType;
			RowType = rowType;
			Rank = rank;
			Points=points;
					
		}
		public override string ToString()
		{
			return DisplayName;
		}
	}
	public class RankingListSet : IDisposable
	{

		
		public bool CanUpload;
		/// <summary>
		/// Only the global and local lists are reachable here. The friends list is only ever
		/// cleared.
		/// </summary>
		public RankingList GetListByType(RankingListType type)		
		{
			switch (type)
			{
			case RankingListType.global:
				return global;
			case RankingListType.local:
				return local;
			default:
				return null;
			}			
		}


		public Ranking GetPos(RankingListType type,int pos) 
		{
			RankingList list=GetListByType(type);
			// A position at or past the end gives null rather than throwing.
			if (list.Count<=pos) 
				return null;
			return list[pos];
		}

		public int GetCount(RankingListType type) 
		{
			return GetListByType(type).Count;
		}

		public Ranking GetByID(RankingListType type,int id) 
		{
			RankingList list=GetListByType(type);
			foreach (Ranking item in list) {
				if (item.AccountID==id) 
					return item;
			}
			return null;
		}

		public int GetPosByID(RankingListType type,int id) 
		{
			RankingList list=GetListByType(type);
			var i=0;
			foreach (var item in list) {
				if (item.AccountID==id) 
					return i;
				i++;
			}
			// -1 means the account is not in the list.
			return -1;			
		}

		public void Add(RankingListType type,Ranking item)
		{
			RankingList list=GetListByType(type);
			list.Add(item);
		}

		public void Clear()
		{
			if (global!=null) global.Clear();
			if (local!=null) local.Clear();
			if (friends!=null) friends.Clear();
		}

		/// <summary>
		/// Clear checks for null, so calling it again after Dispose does nothing.
		/// </summary>
		public void Dispose()
		{
			Clear();
			global=null;
			local=null;
			friends=null;
		}


		private RankingList global=new RankingList();
		private RankingList local=new RankingList();
		private RankingList friends=new RankingList();

	}

	public class RankingList:List<Ranking>
	{

		public RankingList()
		{
		}
	}

	public class SettingsData
	{
		public LoginData loginData;
		public string Filename {get;set;}
		public int Orientation { get; set; }

		public SettingsData(LoginData loginData)
		{
			this.loginData = loginData;
			Filename="";					
		}
	}
	public class Splash
	{
		public Splash ()
		{
		}
		public static int ThumbWidth = 120;
		public static int ThumbHeight= 120;
		public static string ThumbCode="t";
		public static int ThumbsOnRow = 4;
	}

	public class RepeatableRandom
	{

		public int Counter = 0;
		Random rnd = new Random();
		List<double> lastValues = new List<double>();
		bool useLastMove = false;
		int lastMoveStart = 0;
		public RepeatableRandom(int seed)
		{
			this.rnd = new Random(seed);
		}

		/// <summary>
		/// Advances by drawing and recording pos values, so later undos can replay them. For
		/// example, SetToPos(3) on a new instance leaves Counter at 3 with three recorded values.
		/// </summary>
		public void SetToPos(int pos)
		{
			for (int i = 0; i < pos; i++) {
				double value = rnd.NextDouble();
				lastValues.Add(value);
				Counter++;
			}

		}

		public double NextDouble()
		{
		
			double value;
			// While replaying after an undo, values come from the recorded list at index Counter
			// instead of the generator, so a redone move sees the same numbers as before.
			if (useLastMove && lastValues.Count > 0) {
				value = lastValues[Counter];			
				Console.WriteLine ("Random:Queued value " + Counter + " -> " + value);
			} else 
			{
				value = rnd.NextDouble();
				lastValues.Add(value);
				Console.WriteLine ("Random:New value " + Counter+ " -> " + value + " listCount="+ lastValues.Count);
				
			}
			Counter++;
			// Replay ends once every recorded value has been handed out again; from then on fresh
			// values are drawn and appended.
			if (	lastValues.Count==Counter)
				useLastMove = false;
			return value;
		}

		public void Undo()
		{
			Console.WriteLine("Random: undo to "+lastMoveStart);
			useLastMove = true;
			// Rewinds to the last registered move start. If nothing was drawn since then, the next
			// check turns replay straight off.
			Counter = lastMoveStart;
			if (	lastValues.Count==Counter)
				useLastMove = false;
		}

		public void RegisterMoveStart()
		{
			Console.WriteLine("Random: RegisterMoveStart ");
			// Ignored during replay, so the saved start stays where the undo put it until fresh
			// values are drawn again.
			if (!useLastMove) 
			{ 
				lastMoveStart = Counter;
				Console.WriteLine("Random: lastmovecounter to  "+Counter);
			}					
		}
	}
}


namespace Sharpen {
	
		class ByteArrayInputStream : InputStream
		{
			public ByteArrayInputStream(byte[] data)
			{
				this.Wrapped=new System.IO.MemoryStream(data);
			}
			
			public ByteArrayInputStream(byte[] data, int off, int len)
			{
				this.Wrapped=new System.IO.MemoryStream(data, off, len);
			}

			public override int Available()
			{
				var mstream=(System.IO.MemoryStream)Wrapped;
				// Bytes left to read. For example, a 10-byte buffer after 4 bytes have been read
				// gives 6.
				return (int)(mstream.Length-mstream.Position);
			}

		}
	
		public class OutputStream : IDisposable
		{			
			protected System.IO.Stream Wrapped;
			
			public static implicit operator OutputStream (System.IO.Stream s) {
				return Wrap (s);
			}
			
			/// <summary>
			/// Each conversion creates a new WrappedSystemStream around this object.
			/// </summary>
			public static implicit operator System.IO.Stream (OutputStream s) {
				return s.GetWrappedStream ();
			}
			
			public virtual void Close ()
			{
				if (Wrapped != null)
					Wrapped.Close ();
			}
			
			public void Dispose ()
			{
				Close ();
			}

			public virtual void Flush ()
			{
				if (Wrapped != null)
					Wrapped.Flush ();
			}

			internal System.IO.Stream GetWrappedStream ()
			{
				return new WrappedSystemStream (this);				
			}			
			
			internal static OutputStream Wrap (System.IO.Stream s)
			{
				return new OutputStream () { Wrapped = s };
			}
			
			public virtual void Write (int b)
			{
				if (Wrapped is WrappedSystemStream) {
					((WrappedSystemStream) Wrapped).OutputStream.Write (b);
				} else if (Wrapped == null)
					throw new NotSupportedException ();
				else
					Wrapped.WriteByte ((byte) b);
			}
			
			public virtual void Write (byte[] b)
			{
				Write (b, 0, b.Length);
			}
			
			public virtual void Write (byte[] b, int offset, int len)
			{
				if (Wrapped is WrappedSystemStream) {
					((WrappedSystemStream) Wrapped).OutputStream.Write (b, offset, len);
				} else if (Wrapped != null)
					Wrapped.Write (b, offset, len);
				else {
					// With no wrapped stream, each byte goes through Write(int), so a subclass
					// only has to override that.
					for (int i = 0; i < len; i++)
						Write (b[i + offset]);
				}
			}
		}
		
		class ByteArrayOutputStream : OutputStream {
			public ByteArrayOutputStream ()
			{
				Wrapped = new System.IO.MemoryStream ();
			}
			
			public ByteArrayOutputStream (int bufferSize)
			{
				Wrapped = new System.IO.MemoryStream (bufferSize);
			}
			
			public long Size ()
			{
				return ((System.IO.MemoryStream) Wrapped).Length;
			}
			
			public byte[] ToByteArray ()
			{
				return ((System.IO.MemoryStream) Wrapped).ToArray ();
			}
			
			/// <summary>
			/// Does nothing, so Size and ToByteArray still work after the stream is closed.
			/// </summary>
			public override void Close ()
			{
				
			}
			
			public override string ToString ()
			{
				var enc = System.Text.Encoding.UTF8;
				// The buffer is decoded as UTF-8.
				return enc.GetString(ToByteArray());
			}

		}
	
		class GZIPInputStream : InputStream
		{
			public const int GZIP_MAGIC = 0;
			
			public GZIPInputStream (InputStream s) {	
				this.Wrapped = new System.IO.Compression.GZipStream(s, System.IO.Compression.CompressionMode.Decompress);
				
			}
		}

	class GZIPOutputStream : OutputStream {
			public GZIPOutputStream (OutputStream os) {
				Wrapped = new System.IO.Compression.GZipStream (os, System.IO.Compression.CompressionMode.Compress);				
			}
		}
}
#endif
	
#if MELTATOR
namespace MeltaTor
#else
namespace renvaLor
#endif
{

	/// <summary>
	/// Work queue holding at most one item per non-null key. The hashtable maps each key to its
	/// list node so replacing or removing an item does not need a scan.
	/// </summary>
	public class SingleItemQueue<T, K>
	{
		///<summary>
		/// an item queue based on LinkedList<T> and a hashtable for quick check if item exists
		/// key variable can be null. Such items are not compared and not checked on enqueue											
		/// </summary>
		/// 
		LinkedList<KeyValuePair<K,T> > items = new LinkedList<KeyValuePair<K,T>> ();
		Hashtable ht = new Hashtable();

		public int Count {
			get { return items.Count; }	
		}

		public void Enqueue(T item,K key)
		{
				lock (items) {
					var si = new KeyValuePair<K,T>(key,item);
					// Null-keyed items are never tracked in the hashtable, so they are never
					// replaced.
					if (key==null) 
					{					
						items.AddLast(si);
					}	
					else 
					if (key!=null && ht.ContainsKey(key))
					{	
		                Utility.AddToTextLog("Replacing item:"+ key.ToString());
						// remove the old one
						items.Remove((LinkedListNode<KeyValuePair<K,T>>)ht[key]);
						// add a new one
						LinkedListNode<KeyValuePair<K,T>> node=items.AddLast(si);	
						ht[key] = node;
					}
					else
					{
						LinkedListNode<KeyValuePair<K,T>> node=items.AddLast(si);
						ht.Add(key,node);
					}
				}
				
		}				
		
		public T Dequeue()				
		{		
			lock (items) {
				if (items.Count>0)
				{		
					LinkedListNode<KeyValuePair<K,T>> node =items.First;
					//search for first item with a non-null key
					for (;(node!=null ) && (node.Value.Key==null);node=node.Next)
					{
					}
					
					KeyValuePair<K,T> ret;
					if (node!=null)
					{
						ret = node.Value;
						items.Remove(node);
					}
					else 
					{
						ret=items.First.Value;
						items.RemoveFirst();
					}
					
					if (ret.Key!=null) 
						ht.Remove(ret.Key);
					return ret.Value;					
				}
				// An empty queue yields default(T), which can't be told apart from a queued
				// default value.
				return default(T);
			}		
		}		

		public void Remove(K key)
		{
			lock(items)
			{
				if (ht.ContainsKey(key)) 
				{
				    items.Remove((LinkedListNode<KeyValuePair<K,T>>)ht[key]);
     				ht.Remove(key);
				}
			}
		}
		
		public void Clear (bool onlyWithNull)
		{
			lock(items)
			{
				if (!onlyWithNull) 
				{
					ht.Clear();
					items.Clear();
				}
				else 
				{					
				  LinkedListNode<KeyValuePair<K,T>> node;
				  LinkedListNode<KeyValuePair<K,T>> node_SEL;
				  node =items.First;
				  while (node!=null)
				  {
					node_SEL=node.Next;
					// Only null-keyed nodes are removed here, so the hashtable stays in step with
					// the keyed nodes that remain.
					if (node.Value.Key==null)
						items.Remove(node);
					node=node_SEL;
				  }					
				}				
			}
		}
	}

}
