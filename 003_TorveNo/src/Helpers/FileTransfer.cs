using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TorveNo.Helpers
{
  /// <summary>
  /// Moves files between the agents and the admin, one frame per piece of a file, and answers the
  /// admin's questions about this PC's drives and folders.
  /// </summary>
  internal static class FileTransfer
  {
    public const byte FrameKind=5;        // byte 0 of one of our own packets
    private const int ChunkSize=3*1024*1024;
    public const long MaxFileBytes=512L*1024*1024;
    public const int MaxFiles=200;        // one order cannot ask for more than this
    public const string ReplyPrefix="FT:";

    [Flags]
    private enum PieceFlags : byte
    {
      None=0,
      Overwrite=1
    }

    public sealed class Piece
    {
      public Guid Batch;
      public int Index;
      public int Count;
      public string Folder;
      public string Name;
      public string Path;
      public long Size;
      public long Written;
      public bool Complete;
      public string Error;            // set when the piece could not be stored
      public string Reply=>ReplyPrefix+Batch.ToString("N")+";"+Index.ToString(CultureInfo.InvariantCulture)+";"+(Error==null?"OK":"ERR "+Error);
    }

    /// <summary>
    /// One order carries a batch of files, each in as many pieces as it needs. A file that was refused is
    /// remembered for a while, so its following pieces are dropped instead of being refused again.
    /// </summary>
    static readonly object mLock=new object();
    static readonly Dictionary<string,DateTime> mRefused=new Dictionary<string,DateTime>();

    public static IEnumerable<byte[]> Encode(Guid aBatch,int aCount,int aIndex,FileInfo aFile,
      string aFolder,string aName,bool aOverwrite)
    {
      byte[] lFolder=Encoding.UTF8.GetBytes(aFolder??string.Empty);
      byte[] lName=Encoding.UTF8.GetBytes(aName??aFile.Name);
      byte[] lBatch=aBatch.ToByteArray();
      byte lFlags=aOverwrite?(byte)PieceFlags.Overwrite:(byte)PieceFlags.None;
      long lSize=aFile.Length;

      using(FileStream lStream=aFile.OpenRead())
      {
        long lOffset=0;
        do
        {
          int lLength=(int)Math.Min(ChunkSize,lSize-lOffset);
          byte[] lChunk=new byte[lLength];
          int lDone=0;
          while(lDone<lLength)
          {
            int lRead=lStream.Read(lChunk,lDone,lLength-lDone);
            if(lRead<=0) throw new IOException("File shrank while being sent: "+aFile.Name);
            lDone+=lRead;
          }

          using(MemoryStream lFrame=new MemoryStream(lLength+96+lFolder.Length+lName.Length))
          using(BinaryWriter lWriter=new BinaryWriter(lFrame))
          {
            lWriter.Write(FrameKind);
            lWriter.Write(lBatch);
            lWriter.Write(aCount);
            lWriter.Write(aIndex);
            lWriter.Write(lFlags);
            lWriter.Write((ushort)lFolder.Length);
            lWriter.Write(lFolder);
            lWriter.Write((ushort)lName.Length);
            lWriter.Write(lName);
            lWriter.Write(lSize);
            lWriter.Write(lOffset);
            lWriter.Write(lLength);
            lWriter.Write(lChunk);
            lWriter.Flush();
            yield return lFrame.ToArray();
          }
          lOffset+=lLength;
        }
        while(lOffset<lSize);
      }
    }

    // Writes one piece. aAllowFolder says whether this PC asked for this folder; a piece for a folder it
    // did not ask for is refused.
    public static Piece Receive(byte[] aFrame,Func<string,bool> aAllowFolder)
    {
      if(aFrame==null||aFrame.Length<40||aFrame[0]!=FrameKind) return null;

      Piece lPiece=new Piece();
      try
      {
        using(MemoryStream lFrame=new MemoryStream(aFrame,1,aFrame.Length-1))
        using(BinaryReader lReader=new BinaryReader(lFrame))
        {
          lPiece.Batch=new Guid(lReader.ReadBytes(16));
          lPiece.Count=lReader.ReadInt32();
          lPiece.Index=lReader.ReadInt32();
          PieceFlags lFlags=(PieceFlags)lReader.ReadByte();
          lPiece.Folder=Encoding.UTF8.GetString(lReader.ReadBytes(lReader.ReadUInt16()));
          lPiece.Name=SafeName(Encoding.UTF8.GetString(lReader.ReadBytes(lReader.ReadUInt16())),lPiece.Index);
          lPiece.Size=lReader.ReadInt64();
          long lOffset=lReader.ReadInt64();
          int lLength=lReader.ReadInt32();
          byte[] lChunk=lReader.ReadBytes(lLength);

          if(lPiece.Count<=0||lPiece.Count>MaxFiles||lPiece.Index<0||lPiece.Index>=lPiece.Count||
            lPiece.Size<0||lPiece.Size>MaxFileBytes||lOffset<0||lOffset+lLength>lPiece.Size)
            return null;

          string lKey=lPiece.Batch.ToString("N")+";"+lPiece.Index;
          lock(mLock)
          {
            Sweep();
            if(mRefused.ContainsKey(lKey)) return null;
          }
          bool lAllowed=aAllowFolder==null||aAllowFolder(lPiece.Folder);
          if(!lAllowed) return Refuse(lPiece,lKey,"this PC did not ask for a file in "+lPiece.Folder);

          lPiece.Path=Path.Combine(lPiece.Folder,lPiece.Name);
          if(lOffset==0)
          {
            Directory.CreateDirectory(lPiece.Folder);
            if(File.Exists(lPiece.Path)&&(lFlags&PieceFlags.Overwrite)==0)
              return Refuse(lPiece,lKey,"the file already exists there");
          }

          using(FileStream lStream=new FileStream(lPiece.Path,lOffset==0?FileMode.Create:FileMode.Open,
            FileAccess.Write,FileShare.None))
          {
            lStream.Seek(lOffset,SeekOrigin.Begin);
            lStream.Write(lChunk,0,lChunk.Length);
          }
          lPiece.Written=lOffset+lLength;
          lPiece.Complete=lPiece.Written>=lPiece.Size;
          return lPiece;
        }
      }
      catch(Exception lEx)
      {
        lPiece.Error=lEx.Message;
        lPiece.Complete=true;
        return lPiece;
      }
    }

    // Remembers a refused file so its following pieces are dropped.
    static Piece Refuse(Piece aPiece,string aKey,string aWhy)
    {
      lock(mLock) mRefused[aKey]=DateTime.Now;
      aPiece.Error=aWhy;
      aPiece.Complete=true;
      return aPiece;
    }

    static void Sweep()
    {
      if(mRefused.Count==0) return;
      foreach(string lKey in new List<string>(mRefused.Keys))
        if(DateTime.Now.Subtract(mRefused[lKey]).TotalMinutes>30) mRefused.Remove(lKey);
    }

    // The name an order arrives with is made safe before it is ever opened.
    static string SafeName(string aName,int aIndex)
    {
      string lName=Path.GetFileName(aName??string.Empty);
      foreach(char lChar in Path.GetInvalidFileNameChars()) lName=lName.Replace(lChar,'_');
      return lName.Trim().Length>0?lName.Trim():"file"+aIndex;
    }

    // ----- what the admin asks the agent -------------------------------------------------------

    // What the admin's Move files window asks the agent: the drives, the contents of a folder, or a new
    // folder to be made.
    public static string Answer(string aData,string aInstallFolder)
    {
      string lData=(aData??string.Empty).Trim();
      try
      {
        if(lData.Equals("drives;",StringComparison.OrdinalIgnoreCase)||lData.Length==0)
          return Drives(aInstallFolder);

        if(lData.StartsWith("list=",StringComparison.OrdinalIgnoreCase))
          return List(lData.Substring(5).Trim());

        if(lData.StartsWith("mkdir=",StringComparison.OrdinalIgnoreCase))
        {
          Directory.CreateDirectory(lData.Substring(6).Trim());
          return "OK";
        }
        return "ERROR: unknown file command";
      }
      catch(Exception lEx) { return "ERROR: "+lEx.Message; }
    }

    // The drives of this PC first, then the folders an admin actually reaches for.
    static string Drives(string aInstallFolder)
    {
      StringBuilder lLines=new StringBuilder();
      foreach(DriveInfo lDrive in DriveInfo.GetDrives())
      {
        try
        {
          if(!lDrive.IsReady) continue;
          string lName=string.IsNullOrEmpty(lDrive.VolumeLabel)?lDrive.DriveType.ToString():lDrive.VolumeLabel;
          lLines.AppendLine("D\t"+lDrive.Name.TrimEnd('\\')+" ("+lName+")\t"+lDrive.RootDirectory.FullName);
        }
        catch
        {
          // A drive that is asleep or half-removed cannot be listed, and the rest still can.
        }
      }
      AppendShortcut(lLines,aInstallFolder,"TorveNo");
      AppendShortcut(lLines,Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),"Bureaublad");
      AppendShortcut(lLines,Path.GetTempPath(),"Temp");
      return lLines.ToString();
    }

    static void AppendShortcut(StringBuilder aLines,string aPath,string aName)
    {
      try
      {
        if(!string.IsNullOrEmpty(aPath)&&Directory.Exists(aPath))
          aLines.AppendLine("D\t"+aName+"\t"+aPath.TrimEnd('\\'));
      }
      catch
      {
      }
    }

    static string List(string aPath)
    {
      if(string.IsNullOrEmpty(aPath)) return "ERROR: no folder";

      DirectoryInfo lFolder=new DirectoryInfo(aPath);
      if(!lFolder.Exists) return "ERROR: "+aPath+" does not exist on this PC";

      StringBuilder lLines=new StringBuilder();
      if(lFolder.Parent!=null) lLines.AppendLine("U\t..\t"+lFolder.Parent.FullName);

      foreach(DirectoryInfo lSub in lFolder.GetDirectories())
      {
        try
        {
          if((lSub.Attributes&FileAttributes.Hidden)!=0) continue;
          lLines.AppendLine("D\t"+lSub.Name+"\t"+lSub.FullName);
        }
        catch
        {
        }
      }
      foreach(FileInfo lFile in lFolder.GetFiles())
      {
        try
        {
          if((lFile.Attributes&FileAttributes.Hidden)!=0) continue;
          lLines.AppendLine("F\t"+lFile.Name+"\t"+lFile.FullName+"\t"
            +lFile.Length.ToString(CultureInfo.InvariantCulture)+"\t"
            +lFile.LastWriteTime.ToString("s",CultureInfo.InvariantCulture));
        }
        catch
        {
        }
      }
      return lLines.ToString();
    }

    // What the listing answer says, one entry per line, for the admin to turn into the tree.
    public static List<Entry> ReadListing(string aText)
    {
      List<Entry> lEntries=new List<Entry>();
      foreach(string lLine in (aText??string.Empty).Split(new char[] { '\r','\n' },StringSplitOptions.RemoveEmptyEntries))
      {
        string[] lParts=lLine.Split('\t');
        if(lParts.Length<3) continue;
        Entry lEntry=new Entry { Folder=lParts[0]!="F",Up=lParts[0]=="U",Name=lParts[1],Path=lParts[2] };
        long lSize; if(lParts.Length>=4&&long.TryParse(lParts[3],NumberStyles.Integer,CultureInfo.InvariantCulture,out lSize)) lEntry.Size=lSize;
        DateTime lWritten; if(lParts.Length>=5&&DateTime.TryParse(lParts[4],CultureInfo.InvariantCulture,DateTimeStyles.None,out lWritten)) lEntry.Modified=lWritten;
        lEntries.Add(lEntry);
      }
      return lEntries;
    }

    public sealed class Entry
    {
      public bool Folder;
      public bool Up;
      public string Name;
      public string Path;
      public long Size;
      public DateTime? Modified;

      // What the desktop's file list shows: the name (".." for up), folders in bold, size and date.
      public string Caption => Up ? ".." : Name;
      public System.Windows.FontWeight Weight => Folder ? System.Windows.FontWeights.SemiBold : System.Windows.FontWeights.Normal;
      public string SizeText => Folder ? string.Empty : Size < 1024 ? Size + " B" : Size < 1048576 ? (Size / 1024.0).ToString("0.#") + " KB" : (Size / 1048576.0).ToString("0.#") + " MB";
      public string ModifiedText => Modified.HasValue ? Modified.Value.ToString("g") : string.Empty;
    }
  }
}
