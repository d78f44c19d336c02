/*
 * Implements a synchronous Redis client connection over one TCP socket. DemandConnection opens the
 * socket on the first send or read, authenticates it when a password is set, and wraps it in a
 * BufferedStream. All replies are read through that stream, while commands are written directly to
 * the socket as byte segments built by SendCommand. On the read side, ReadNextBinaryLine splits a
 * reply line into its type byte and payload, ReadNextBinaryArgument also reads bulk payloads, and
 * the Read*Core methods turn the result into an OK check, int, string or array. Each
 * SendCommandExpect* call pairs one send with one read, so replies are consumed in the order the
 * requests were sent.
 */
namespace ValvaRo.Storage.Redis
{
  using System.IO;
  using System.Net.Sockets;
  using System.Collections.Generic;
  using System;
  using System.Text;
  using System.Linq;

  public class RedisSocket: IDisposable
  {
    public const int DefaultBufferSize = 1024 * 16;

    private const long UnixEpoch = 621355968000000000L;

    /// <summary>
    /// Null while disconnected; DemandConnection and the Send error paths use this to decide
    /// whether to reconnect.
    /// </summary>
    private int _db;
    private Socket _socket;
    /// <summary>
    /// Buffered reader over a NetworkStream on _socket; reads go through it, but writes bypass it
    /// and go to the socket directly.
    /// </summary>
    private BufferedStream _bstream;

    #region Constructor

    /// <summary>
    /// No connection is made here; the first send or read connects. A bufferSize of zero or less
    /// falls back to DefaultBufferSize (16384 bytes), and a null password means AUTH is never sent.
    /// </summary>
    public RedisSocket( string hostip, int port, string password, int bufferSize = DefaultBufferSize )
    {
      if ( hostip == null )
        throw new ArgumentNullException( "hostip" );

      BufferSize = bufferSize > 0 ? bufferSize : DefaultBufferSize;

      Host = hostip; Port = port; Password = password;
      
    }

    #endregion

    #region SocketHelper

    /// <summary>
    /// Returns null for both a null and an empty array, so an empty bulk reply reaches callers as
    /// null rather than "".
    /// </summary>
    public static string DecodeString( byte[] data )
    {
      if ( data == null || data.Length == 0 )
        return null;
      
      return Encoding.UTF8.GetString( data ); ;
    }

    /// <summary>
    /// Formats with the invariant culture so the digits do not depend on the current locale; for
    /// example, -5 becomes the two ASCII bytes '-' '5'.
    /// </summary>
    public static byte[] Encode( int value )
    {
      return Encoding.UTF8.GetBytes( value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
    }

    public static byte[] Encode( string value )
    {
      return Encoding.UTF8.GetBytes( value );
    }

    #endregion

    #region Log

    private void Log( Func<string> generator )
    {
    }
    #endregion

    /// <summary>
    /// Connects only when _socket is null, so repeated calls reuse the open connection.
    /// </summary>
    private void DemandConnection()
    {
      if ( _socket != null )
        return;

      _socket = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
      _socket.NoDelay = true;
      _socket.SendTimeout = -1;
      _socket.Connect( Host, Port );

      if ( !_socket.Connected )
      {
        _socket.Close();
        _socket = null;

        throw new IOException( "Failed to connect" );
      }

      // The reader must exist before AUTH below, because AUTH's reply is read through _bstream.
      // Sending AUTH re-enters this method through Send, but it returns at once because _socket is
      // already set.
      _bstream = new BufferedStream( new NetworkStream( _socket ), BufferSize );

      if ( Password != null )
        SendCommandExpectSuccess( RedisCommands.AUTH, new[] { Encode( Password ) } );
    }


    #region Properties

    /// <summary>
    /// Reading this property opens the connection if one is not open.
    /// </summary>
    public Socket UnderlyingSocket
    {
      get { DemandConnection(); return _socket; }
    }

    public int BufferSize
    {
      get;
      private set;
    }

    public string Password
    {
      get;
      private set;
    }

    public string Host
    {
      get; private set;
    }

    public int Port
    {
      get; private set;
    }

    #endregion



    #region Commands

    /// <summary>
    /// Yields the array header: AstrixArr, the decimal count, then NewLineBin. For a command with
    /// two arguments the count is 3, because the command name counts as one element.
    /// </summary>
    private IEnumerable<ArraySegment<byte>> send_GenerateArgCount( int count )
    {
      yield return new ArraySegment<byte>( RedisConstants.AstrixArr );
      yield return new ArraySegment<byte>( Encode( count.ToString( System.Globalization.CultureInfo.InvariantCulture ) ) );
      yield return new ArraySegment<byte>( RedisConstants.NewLineBin );
    }

    /// <summary>
    /// Yields one length-prefixed element: DollarArr, the byte length in decimal, NewLineBin, the
    /// raw bytes, then NewLineBin. Because the length is given up front, data may contain any
    /// bytes, including line breaks.
    /// </summary>
    private IEnumerable<ArraySegment<byte>> send_GenerateArg( byte[] data )
    {
      yield return new ArraySegment<byte>( RedisConstants.DollarArr );
      yield return new ArraySegment<byte>( Encode( data.Length.ToString( System.Globalization.CultureInfo.InvariantCulture ) ) );
      yield return new ArraySegment<byte>( RedisConstants.NewLineBin );
      yield return new ArraySegment<byte>( data );
      yield return new ArraySegment<byte>( RedisConstants.NewLineBin );
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// An Error section always throws, with the server's message rendered through getResultString.
    /// </summary>
    private void ValidateServerResult<T>( byte? expectedPrefix, RedisProtocolSectionType section, T serverResult, Func<T, string> getResultString )
    {
      if ( section == RedisProtocolSectionType.Error )
        throw new ResponseException( "Server Error", getResultString( serverResult ) );

      if ( expectedPrefix.HasValue && expectedPrefix != expectedPrefix.GetValueOrDefault() )
        throw new ResponseException( string.Format( "Unknown reply on request, expecting {0}, got {1}", (char) expectedPrefix, getResultString( serverResult ) ) );
    }

    /// <summary>
    /// A payload made of RedisConstants.Minus followed by RedisConstants.One is rewritten to null
    /// and reported as false, which marks a missing value.
    /// </summary>
    private bool ValidateServerStringResult( byte? expectedPrefix, RedisProtocolSectionType section, ref string serverResult )
    {
      ValidateServerResult( expectedPrefix, section, serverResult, darr => darr.ToString() );

      if ( serverResult.Length == 2 && serverResult[0] == RedisConstants.Minus && serverResult[1] == RedisConstants.One )
      {
        serverResult = null;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Byte-array version of the check above; ReadNextBinaryArgument uses it for headers that are
    /// not integers, strings or counts.
    /// </summary>
    private bool ValidateServerBinaryResult( byte? expectedPrefix, RedisProtocolSectionType section, ref byte[] serverResult )
    {
      ValidateServerResult( expectedPrefix, section, serverResult, darr => DecodeString( darr ) );

      if ( serverResult.Length == 2 && serverResult[0] == RedisConstants.Minus && serverResult[1] == RedisConstants.One )
      {
        serverResult = null;
        return false;
      }

      return true;
    }
    private string ReadNextTextArgument( bool throwErrors, byte? expectedPrefix, bool demandConnection )
    {
      RedisProtocolSectionType section;
      byte[] binaryLine = ReadNextBinaryArgument( throwErrors, demandConnection, out section );
      string line = DecodeString( binaryLine );

      Log( () => { return "READ: " + line; } );
      return line;
    }

    /// <summary>
    /// CR bytes are dropped wherever they appear and the line ends at LF or at end of stream. For
    /// example, ":42\r\n" yields section ':' and data "42". An empty line or end of stream reports
    /// false, or throws when throwErrors is set.
    /// </summary>
    private bool ReadNextBinaryLine( bool throwErrors, out RedisProtocolSectionType section, out byte[] data )
    {
      section = RedisProtocolSectionType.None;
      int chars = 0, next;
      LinkedList<byte> output = new LinkedList<byte>();

      while ( ( next = _bstream.ReadByte() ) != -1 )
      {
        if ( next == RedisConstants.CR ) continue;
        if ( next == RedisConstants.LF ) break;
        chars++;
        output.AddLast( (byte) next );
      }

      if ( chars == 0 )
      {
        if ( throwErrors )
          throw new ResponseException( "No more data" );

        data = new byte[0];
        return false;
      }

      // The first byte of the line is the reply type; the remaining bytes are the payload.
      section = (RedisProtocolSectionType) output.First.Value;
      data = output.Skip( 1 ).ToArray();

      return true;
    }

    private byte[] ReadNextBinaryArgument( bool throwErrors, bool demandConnection, out RedisProtocolSectionType section )
    {
      if ( demandConnection )
        DemandConnection();


      section = RedisProtocolSectionType.None;
      byte[] responseHeader;
      if ( !ReadNextBinaryLine( throwErrors, out section, out responseHeader ) )
        return responseHeader;


      // Integer, simple-string and array-count replies carry their whole value in the header line,
      // so they return without reading a body.
      if ( section == RedisProtocolSectionType.Integer )
      {
        Log( () => { return "INT REPLY: " + DecodeString( responseHeader ); } );
        return responseHeader;
      }


      if ( section == RedisProtocolSectionType.String )
        return responseHeader;


      if ( section == RedisProtocolSectionType.ArgumentsCount )
      {
        Log( () => { return "INT REPLY: " + DecodeString( responseHeader ); } );
        return responseHeader;
      }


      // A null bulk marker makes this return null before any length is parsed.
      if ( !ValidateServerBinaryResult( RedisConstants.Dollar, section, ref responseHeader ) )
        return responseHeader;

      int arglen;

      // For "$5\r\nhello\r\n", the header payload "5" gives arglen 5.
      if ( !int.TryParse( DecodeString( responseHeader ), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out arglen ) )
        throw new ResponseException( string.Format( "Unexpected binary result length: {0}", DecodeString( responseHeader ) ) );



      int last = 0, read;
      byte[] data = new byte[arglen];


      // Stream.Read may return fewer bytes than requested, so the loop continues until exactly
      // arglen bytes have arrived. A read of 0 means the stream ended mid-payload.
      while ( last < arglen )
      {
        if ( ( read = _bstream.Read( data, last, arglen - last ) ) < 1 )
          throw new ResponseException( "Invalid termination mid stream" );

        last += read;
      }

      // Each bulk payload must be followed by CR then LF; consuming them here leaves the stream at
      // the start of the next reply.
      if ( _bstream.ReadByte() != RedisConstants.CR || _bstream.ReadByte() != RedisConstants.LF )
        throw new ResponseException( "Invalid server response termination" );

      Log( () => { return "BINARY REPLY: " + DecodeString( data ); } );
      return data;
    }

    private bool ReadSuccessCore( bool demandConnection )
    {
      // The payload must be exactly "OK"; for "+OK" the type byte is stripped first, so the
      // comparison sees "OK".
      string rlt = ReadNextTextArgument( true, null, demandConnection );

      if ( rlt != "OK" )
        throw new ResponseException( string.Format( "Expecting OK result from server for '{0}'", rlt ) );

      return true;
    }

    private int ReadIntCore( bool demandConnection )
    {
      string rlt = ReadNextTextArgument( true, RedisConstants.IntegerChar, demandConnection );

      int result;

      // NumberStyles.Any accepts a sign and surrounding whitespace; ":-3" parses to -3.
      if ( !int.TryParse( rlt, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result ) )
        throw new ResponseException( string.Format ("Failed to parse integer result: {0}", rlt) );

      return result;
    }

    private string ReadStringCore( bool demandConnection )
    {
      string rlt = null, line = ReadNextTextArgument( true, null, demandConnection );

      // Returns null when the payload equals RedisConstants.Null; the length check is tested
      // first, so other lengths skip the string comparison.
      if ( ( rlt = line ) != null && rlt.Length == 3 && rlt.Equals( RedisConstants.Null ) )
        return null;

      return rlt;
    }

    public byte[] ReadBinaryCore( bool demandConnection )
    {
      RedisProtocolSectionType section;
      byte[] result = ReadNextBinaryArgument( true, demandConnection, out section );

      return result;
    }

    /// <summary>
    /// The first reply must be an array count; the count elements are then read one by one. A count
    /// of 0 returns an empty array.
    /// </summary>
    public byte[][] ReadMultiBinaryCore( bool demandConnection )
    {
      RedisProtocolSectionType section;
      byte[] enc = ReadNextBinaryArgument( true, demandConnection, out section );

      if ( section != RedisProtocolSectionType.ArgumentsCount )
        throw new ResponseException( string.Format ("Unexpected server result structure; Expecting ArgCount, got '{0}'.", section) );

      string encoded = DecodeString( enc );

      int count;

      if ( !int.TryParse( encoded, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out count ) )
        throw new ResponseException (string.Format ("Unexpected encoded result; Expecting count, got '{0}'.", encoded));


      byte[][] data = new byte[count][];

      for ( int i = 0; i < count; i++ )
        data[i] = ReadNextBinaryArgument( true, false, out section );

      return data;
    }

    public string[] ReadMultiStringCore( bool demandConnection )
    {
      RedisProtocolSectionType section;
      byte[] enc = ReadNextBinaryArgument( true, demandConnection, out section );

      if ( section != RedisProtocolSectionType.ArgumentsCount )
        throw new ResponseException( string.Format( "Unexpected server result structure; Expecting ArgCount, got '{0}'.", section ) );

      string encoded = DecodeString( enc );

      int count;

      if ( !int.TryParse( encoded, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out count ) )
        throw new ResponseException( string.Format( "Unexpected encoded result; Expecting count, got '{0}'.", encoded ) );


      string[] data = new string[count];

      for ( int i = 0; i < count; i++ )
        data[i] = DecodeString( ReadNextBinaryArgument( true, false, out section ) );

      return data;
    }

    /// <summary>
    /// If the send fails, the socket is closed and cleared so the next call reconnects; the
    /// original SocketException is rethrown unchanged.
    /// </summary>
    public void Send( byte[] data )
    {
      Log( () => { return DecodeString( data ); } );

      DemandConnection();

      try
      {
        _socket.Send( data );
      }
      catch ( SocketException )
      {
        _socket.Close();
        _socket = null;
        throw;
      }
    }

    public void Send( IList<ArraySegment<byte>> data )
    {
      Log( () => { return DecodeString( data.SelectMany( d => (IEnumerable<byte>) d.Array ).ToArray() ); } );

      DemandConnection();

      try
      {
        // The segments go out in one Send call, so a whole command is handed to the socket
        // together.
        _socket.Send( data );
      }
      catch ( SocketException )
      {
        _socket.Close();
        _socket = null;
        throw;
      }
    }

    /// <summary>
    /// Builds the full request as one segment list. For example, a command with one argument
    /// produces an array header with count 2, followed by two length-prefixed elements.
    /// </summary>
    public void SendCommand( byte[] cmd, params byte[][] args )
    {
      List<ArraySegment<byte>> fullData = new List<ArraySegment<byte>>();

      fullData.AddRange( send_GenerateArgCount( args.Length + 1 ) );
      fullData.AddRange( send_GenerateArg( cmd ) );

      for ( int i = 0; i < args.Length; i++ )
        fullData.AddRange( send_GenerateArg( args[i] ) );

      Send( fullData );
    }

    #endregion

    #region Read Methods

    /// <summary>
    /// The public Read* methods pass true so they can be called before anything has been sent; each
    /// one consumes exactly one reply.
    /// </summary>
    public bool ReadSuccess()
    {
      bool success = ReadSuccessCore( true );
      return success;
    }

    public int ReadInt()
    {
      int result = ReadIntCore( true );
      return result;
    }

    public string ReadString()
    {
      string result = ReadStringCore( true );
      return result;
    }

    public byte[] ReadBinary()
    {
      byte[] result = ReadBinaryCore( true );
      return result;
    }

    public byte[][] ReadMultiBinary()
    {
      byte[][] result = ReadMultiBinaryCore( true );
      return result;
    }
    #endregion

    #region expect

    /// <summary>
    /// The read passes demandConnection false because SendCommand has already connected. Calling
    /// SendCommand again here would open no new socket.
    /// </summary>
    public void SendCommandExpectSuccess( byte[] cmd, params byte[][] args )
    {
      SendCommand( cmd, args );
      ReadSuccessCore( false );
    }

    public int SendCommandExpectInt( byte[] cmd, params byte[][] args )
    {
      SendCommand( cmd, args );
      int result = ReadIntCore( false );
      return result;
    }

    public string SendCommandExpectString( byte[] cmd, params byte[][] args )
    {
      SendCommand( cmd, args );
      string result = ReadStringCore( false );
      return result;
    }

    /// <summary>
    /// Unlike SendCommandExpectSuccess, this goes through ReadStringCore, and its error message
    /// names the command rather than the reply.
    /// </summary>
    public void SendCommandExpectOK( byte[] cmd, params byte[][] args )
    {
      var rlt = SendCommandExpectString( cmd,args);
      if ( rlt != "OK" )
        throw new ResponseException( string.Format( "Expecting OK result from server for '{0}'", RedisSocket.DecodeString( cmd ) ) );
    }

    public byte[] SendCommandExpectBinary( byte[] cmd, params byte[][] args )
    {
      SendCommand( cmd, args );
      byte[] result = ReadBinaryCore( false );
      return result;
    }

    public byte[][] SendCommandExpectMultiBinary( byte[] cmd, params byte[][] args )
    {
      SendCommand( cmd, args );

      byte[][] result = ReadMultiBinaryCore( false );
      return result;
    }

    public string[] SendCommandExpectMultiString( byte[] cmd, params byte[][] args )
    {
      SendCommand( cmd, args );

      string[] result = ReadMultiStringCore( false );
      return result;
    }

    #endregion expect

    #region IDispose

    public void Dispose()
    {
      Dispose( true );
      GC.SuppressFinalize( this );
    }

    ~RedisSocket()
    {
      Dispose( false );
    }

    /// <summary>
    /// Only an explicit Dispose does any work; the finalizer passes false and returns at once. When
    /// connected, QUIT is sent before the socket is closed, and the reader is disposed afterwards.
    /// </summary>
    protected virtual void Dispose( bool disposing )
    {
      if ( !disposing ) return;
      if ( _socket != null )
      {
        Send( RedisCommands.QUIT );
        _socket.Close();
        _socket = null;
      }

      if ( _bstream != null )
      {
        _bstream.Dispose();
        _bstream = null;
      }
    }
    #endregion IDispose
  }
}
