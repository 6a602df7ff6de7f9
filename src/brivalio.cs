/*
 * Uploads a firmware hex file to a device over a general_connection as a polled state machine,
 * with a tick-based timer and a settings validator alongside. The caller builds a rennorio_tracker
 * and calls Process repeatedly while IsWork is true. Each call first appends newly read bytes to
 * the input buffer and then runs one step of the current state: an optional wait for "CI", the
 * "#IM;" request for the IMEI, the "#FN?;" request for a firmware name, opening that hex file, and
 * then sending packets that the device must echo back. Write clears the input buffer and restarts
 * the read timer, so each reply is matched only against bytes that arrive after the latest
 * request. Any error moves the machine to the stop state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace brivalio
{
  /// <summary>
  /// All fields are shared by the state steps, and the state field alone decides which step the
  /// next Process call runs.
  /// </summary>
  class rennorio_tracker : IDisposable
  {
    private const int DefaultTimeoutValue = 10000; // ten seconds
    private const int WaitTimeoutValue = 1; // one millisecond
    private const int MaxErrorNumber = 3; // maximal error number
    private general_connection connection;
    private State state; // internal state
    /// <summary>
    /// Counts timeouts for the request now pending, and is reset to zero after each successful
    /// reply.
    /// </summary>
    private int error_number; // error number for retrying with the same state
    private firmware_file firmware_file;
    /// <summary>
    /// Position of the next hex string to send; CurrentIndex reports it as upload progress.
    /// </summary>
    private int hex_string_index; // index for current packet
    /// <summary>
    /// Nonzero only when a hex string was split across packets, and then it is the count of that
    /// string's bytes already sent.
    /// </summary>
    private int hex_string_offset; // offset for current packet
    private int max_bytes_per_packet;
    /// <summary>
    /// A retry resends this same list, so GetPacket does not run again and the position and
    /// checksum data do not advance twice.
    /// </summary>
    private List<byte> last_packet; // last packet to send
    private log_file logFile;
    /// <summary>
    /// Set when a type 1 packet is built, so a valid reply to that packet ends the upload.
    /// </summary>
    private bool is_last_packet = false;
    private timer read_timer;
    private timer wait_timer;

    public bool IsWork // flag of work
    {
      get { return isWork; }
    }

    public string IMEI // IMEI
    {
      get { return imei; }
    }

    public int CurrentIndex // currect index
    {
      get { return hex_string_index; }
    }

    /// <summary>
    /// Total number of hex strings in the opened file, or 0 before CheckFirmware has opened one.
    /// </summary>
    public int MaxIndex // max index
    {
      get
      {
        int result = 0;
        if (firmware_file != null)
        {
          result = firmware_file.HexFile.HexStringData.Count;
        }
        return result;
      }
    }

    private enum State // state enum
    {
      begin,
      waitFuckedCIO,
      askIMEI,
      readIMEI,
      askRequestedFirmware,
      readRequestedFirmware,
      checkFirmware,
      getHexPacket,
      writeHexData,
      readResponseHexData,
      stop
    }

    private string imei = "";
    private List<byte> in_buffer = new List<byte>(); // input buffer
    private bool isWork = true;
    private string firmware_string = "";
    /// <summary>
    /// Holds the data bytes of every type 0 packet in build order, and the CRC appended to the type
    /// 1 packet is computed over this.
    /// </summary>
    private List<byte> data_to_cs = new List<byte>();
    // constructor
    public rennorio_tracker(general_connection _connection, int _bytes_per_packet, int timeout_ms = DefaultTimeoutValue)
    {
      // Used as the upper bound on data bytes per packet, and the result is stored in a single
      // length byte, which is why config allows at most 255.
      max_bytes_per_packet = _bytes_per_packet;
      connection = _connection;
      // Bounds every wait for a reply, and a Write restarts it.
      read_timer = new timer(timeout_ms);
      wait_timer = new timer(WaitTimeoutValue);
    }

    // disposer
    public void Dispose()
    {
      // Each disposal is guarded on its own, so a failure closing the connection does not skip
      // closing the log.
      try
      {
        connection.Dispose();
      }
      catch
      {
      }
      try
      {
        WriteLog("closing...");
        logFile.Dispose();
      }
      catch
      {
      }
      GC.SuppressFinalize(this);
    }

    // worker function
    public void Process()
    {
      // Input is collected on every call, whatever the state, so bytes are not lost while a step
      // is busy elsewhere.
      Read();
      try
      {
        switch (state)
        {
          // A serial_connection goes straight to the IMEI request, while any other connection
          // first waits for "CI" or a timeout, which is ten seconds by default.
          case State.begin: // begin - need to ask a config
            if (connection.GetType() == typeof(serial_connection))
            {
              state = State.askIMEI;
            }
            else
            {
              read_timer.Start();
              state = State.waitFuckedCIO;
            }
            break;

          // The read timer started in the begin state bounds this wait, so the IMEI request goes
          // out even if "CI" never arrives.
          case State.waitFuckedCIO:
            // check for timeout
            if (Encoding.UTF8.GetString(in_buffer.ToArray()).Contains("CI") || read_timer.IsTimeout())
            {
              state = State.askIMEI;
            }
            break;

          case State.askIMEI: // ask IMEI
            AskIMEI();
            break;

          case State.readIMEI: // read IMEI
            ReadIMEI();
            break;

          case State.askRequestedFirmware: // ask firmware
            AskRequestedFirmware();
            break;

          case State.readRequestedFirmware: // read firmware
            ReadRequestedFirmware();
            break;

          case State.checkFirmware: // open and check firmware
            CheckFirmware();
            break;

          case State.getHexPacket: // get packet from firmware
            GetHexPacket();
            break;

          case State.writeHexData: // write packet to device
            WriteHexData();
            break;

          case State.readResponseHexData: // read response from device
            ReadResponseHexData();
            break;

          // isWork turns false only when a call runs in this state, so the caller makes one more
          // Process call after the state becomes stop.
          case State.stop: // stop
            isWork = false;
            break;
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("Process() error: " + ex.Message);
      }
    }

    // read some bytes from socket
    private void Read()
    {
      try
      {
        if (connection.IsConnected())
        {
          // A null result means nothing new arrived, and the buffer is left as it is.
          List<byte> list = connection.Read();
          if (list != null)
          {
            in_buffer.AddRange(list);
            WriteLog("read: " + log_file.GetHexString(list));
          }
        }
        else
        {
          state = State.stop;
          WriteLog("closed connection found...");
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("Read() error: " + ex.Message);
      }
    }

    // write to socket
    private void Write(string str)
    {
      Write(new List<byte>(Encoding.UTF8.GetBytes(str)));
    }

    private void Write(List<byte> data)
    {
      try
      {
        if (connection.IsConnected())
        {
          // The buffer is cleared only after the send, so any bytes read before the request are
          // dropped and cannot be taken for its reply.
          connection.Write(data);
          in_buffer.Clear();
          read_timer.Start();
          WriteLog("write: " + log_file.GetHexString(data));
        }
        else
        {
          state = State.stop;
          WriteLog("closed connection found...");
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("Write() error: " + ex.Message);
      }
    }

    // get response string
    private string GetResponseString(string resp_header)
    {
      string result = "";

      try
      {
        // Returns the text between the header and the first ';' after it, so "IMO123;" with header
        // "IMO" gives "123", and an empty string while the ';' has not arrived makes callers keep
        // waiting.
        string str = Encoding.UTF8.GetString(in_buffer.ToArray());
        int index = str.IndexOf(resp_header);

        if (index >= 0)
        {
          int end_index = str.IndexOf(";", index);
          if (end_index > 0)
          {
            result = str.Substring(index + resp_header.Length, end_index - (index + resp_header.Length));
          }
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("GetResponseString() error: " + ex.Message);
      }

      return result;
    }

    // ask IMEI
    private void AskIMEI()
    {
      try
      {
        // The state is set before Write, so a stop set by a failed Write is not overwritten.
        state = State.readIMEI;
        Write("#IM;");
      }
      catch
      {
        state = State.stop;
      }
    }

    // read IMEI
    private void ReadIMEI()
    {
      try
      {
        string str = GetResponseString("IMO");
        // The IMEI becomes the log file name, so a reply with folder parts or invalid file name
        // characters stops the run.
        if (str.Length > 0 && !IsPlainFileName(str))
        {
          state = State.stop;
        }
        else if (str.Length > 0)
        { // response has valid IMEI
          imei = str;
          error_number = 0;
          state = State.askRequestedFirmware;
          // logifle
          try
          {
            // WriteLog calls made before this point fail on the null logFile and are silently
            // dropped.
            logFile = new log_file(imei + ".log");
          }
          catch { }
        }
        else
        {
          // With MaxErrorNumber at 3, the first and second timeouts resend the request and the
          // third stops the run, which makes three attempts in all.
          if (read_timer.IsTimeout())
          { // timeout handle
            if (++error_number < MaxErrorNumber)
            {
              state = State.askIMEI;
            }
            else
            {
              state = State.stop;
            }
          }
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("ReadIMEI() error: " + ex.Message);
      }
    }

    // ask firmware
    private void AskRequestedFirmware()
    {
      try
      {
        state = State.readRequestedFirmware;
        Write("#FN?;");
        WriteLog("asking requested firmware version...");
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("AskRequestedFirmware() error: " + ex.Message);
      }
    }

    // read firmware
    private void ReadRequestedFirmware()
    {
      try
      {
        // The reply is kept as a file name; CheckFirmware checks it later, not here.
        string str = GetResponseString("FN");
        if (str.Length > 0)
        {
          firmware_string = str;
          error_number = 0;
          state = State.checkFirmware;

        }
        else
        {
          if (read_timer.IsTimeout())
          { // timeout handle
            if (++error_number < MaxErrorNumber)
            {
              state = State.askRequestedFirmware;
            }
            else
            {
              state = State.stop;
            }
          }
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("ReadRequestedFirmware() error: " + ex.Message);
      }
    }

    // open firmware file
    private void CheckFirmware()
    {
      try
      {
        // The device-supplied name is checked before it is used as a path, and ".hex" is appended
        // to it.
        if (!IsPlainFileName(firmware_string))
        {
          throw new Exception("invalid firmware name: " + firmware_string);
        }
        firmware_file = new firmware_file(firmware_string + ".hex");
        state = State.getHexPacket;
        WriteLog("requested firmware string: " + firmware_string);
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("CheckFirmware() error: " + ex.Message);
      }
    }

    // get next packet
    private void GetHexPacket()
    {
      try
      {
        // GetPacket sets stop on failure, and setting the state first keeps that stop from being
        // overwritten.
        state = State.writeHexData;
        last_packet = GetPacket();
      }
      catch
      {
      }
    }

    // create packet
    private List<byte> GetPacket()
    {
      List<byte> packet = null;
      try
      {
        // Running past the last hex string is treated as an error, which stops the run with a null
        // packet.
        if (hex_string_index >= firmware_file.HexFile.HexStringData.Count)
        {
          throw new Exception("Конец файлы!");
        }
        hex_string cur_hex_string = firmware_file.HexFile.HexStringData[hex_string_index];
        int data_count = 0;
        packet = new List<byte>();
        // Layout is ':', length, address high byte, address low byte, type, data, then for type 1
        // a CRC16, and finally a checksum over every byte after ':'.
        packet.Add((byte)':'); // header for packet :
        packet.Add(0); // length
        // The start address moves past the part of the string already sent when the string was
        // split.
        UInt16 cur_address = (UInt16)(cur_hex_string.Address + hex_string_offset);
        packet.Add((byte)(cur_address >> 8));
        packet.Add((byte)cur_address);
        packet.Add(cur_hex_string.Type);
        // Whole strings are appended while they fit, stay the same type and follow on
        // contiguously; the first string that does not fit is split.
        while (hex_string_index < firmware_file.HexFile.HexStringData.Count && data_count < max_bytes_per_packet)
        {
          hex_string next_hex_string = firmware_file.HexFile.HexStringData[hex_string_index];
          int add_data_count = next_hex_string.Data.Count - hex_string_offset;
          int new_data_count = data_count + add_data_count;
          if (new_data_count <= max_bytes_per_packet)
          {
            packet.AddRange(next_hex_string.Data.GetRange(hex_string_offset, add_data_count));
            data_count += add_data_count;
            hex_string_offset = 0;
            if (++hex_string_index >= firmware_file.HexFile.HexStringData.Count)
            { // do not has next string so break
              break;
            }
            hex_string next_next_hex_string = firmware_file.HexFile.HexStringData[hex_string_index];
            // One packet carries a single type byte, so a change of type ends the packet.
            if (next_next_hex_string.Type != next_hex_string.Type)
            { // next_string has not correct type so break
              break;
            }
            // Example: a string at 0x0100 with 10 bytes ends at 0x010A, so a next string at 0x010A
            // continues the packet, while one at 0x0200 starts a new packet.
            if (next_hex_string.Address + next_hex_string.Data.Count == next_next_hex_string.Address) // expected data immediately going after prev
            { // do not break
              continue;
            }
            break;
          }
          else
          {
            // With at most 16 data bytes, 10 already added and a 10-byte string, new_data_count is
            // 20, so 6 bytes fit, the offset becomes 6 and the next packet starts at that string's
            // address + 6.
            int fit_data_count = add_data_count - (new_data_count - max_bytes_per_packet);
            packet.AddRange(next_hex_string.Data.GetRange(hex_string_offset, fit_data_count));
            hex_string_offset += fit_data_count;
            data_count += fit_data_count;
            break;
          }
        }
        // packet[4] is the type byte, and only type 0 data feeds the CRC.
        if (packet[4] == 0)
        {
          data_to_cs.AddRange(packet.GetRange(5, data_count));
        }
        // The two CRC bytes go after the data but are not counted in the length byte, though the
        // final checksum covers them.
        if (packet[4] == 1)
        {
          UInt16 cs = crc.CRC16_8005(data_to_cs);
          packet.Add((byte)(cs >> 8));
          packet.Add((byte)cs);
          is_last_packet = true;
          WriteLog("writing checksum: " + cs.ToString("X4"));
        }
        packet[1] = (byte)data_count;
        // The checksum covers the length, address, type, data and any CRC bytes, but not ':'.
        packet.Add(hex_string.Checksum(packet.GetRange(1, packet.Count - 1)));
      }
      catch (Exception ex)
      {
        state = State.stop;
        packet = null;
        WriteLog("create packet error: " + ex.Message);
      }
      return packet;
    }

    // write hex data to device  
    private void WriteHexData()
    {
      try
      {
        // A null or empty packet stops the run instead of sending.
        if (last_packet != null && last_packet.Count > 0)
        {
          state = State.readResponseHexData;
          Write(last_packet);
        }
        else
        {
          state = State.stop;
          WriteLog("no data found - going to stop...");
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("WriteHexData() error: " + ex.Message);
      }
    }

    // read response on write hex data
    private void ReadResponseHexData()
    {
      try
      {
        // Without a valid reply the step waits until the read timer expires, then resends the same
        // packet up to three attempts in all.
        if (IsHexResponseValid())
        {
          error_number = 0;
          if (is_last_packet)
          {
            state = State.stop;
          }
          else
          {
            state = State.getHexPacket;
          }
        }
        else
        {
          if (read_timer.IsTimeout())
          { // timeout handle
            if (++error_number < MaxErrorNumber)
            {
              state = State.writeHexData;
            }
            else
            {
              state = State.stop;
            }
            WriteLog("timeout");
          }
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("ReadResponseHexData() error: " + ex.Message);
      }
    }

    // wait cycle
    private void Wait()
    {
      try
      {
        if (wait_timer.IsTimeout())
        {
          state = State.getHexPacket;
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("Wait() error: " + ex.Message);
      }
    }

    private bool IsHexResponseValid()
    {
      bool result = false;

      try
      {
        // A reply is ':' followed by four header bytes and one checksum byte, so six bytes from
        // the first ':' are needed before it is checked.
        int start_index = in_buffer.IndexOf((byte)':');
        if (start_index >= 0 && last_packet != null && start_index + 6 <= in_buffer.Count)
        {
          // A reply whose checksum is wrong stops the run, while a reply whose checksum is right
          // but whose header differs keeps waiting.
          byte cs = hex_string.Checksum(in_buffer.GetRange(start_index + 1, 4));
          if (cs == in_buffer[start_index + 5])
          {
            // The reply must repeat the length, both address bytes and the type of the packet just
            // sent.
            if (in_buffer[start_index + 1] == last_packet[1]
              && in_buffer[start_index + 2] == last_packet[2]
              && in_buffer[start_index + 3] == last_packet[3]
              && in_buffer[start_index + 4] == last_packet[4])
            {
              result = true;
            }
          }
          else
          {
            WriteLog("invalid checksum in response...");
            state = State.stop;
          }
        }
      }
      catch (Exception ex)
      {
        state = State.stop;
        WriteLog("IsHexResponseValid() error: " + ex.Message);
      }

      return result;
    }

    private void WriteLog(string str)
    {
      try
      {
        // The whole write is guarded, so logging before the log file opens, or any log failure,
        // never reaches the state machine.
        logFile.Write(str, true);
      }
      catch { }
    }

    // name without folder parts or characters not allowed in file names
    private static bool IsPlainFileName(string name)
    {
      // Rejects "." and "..", and any name containing a character that
      // Path.GetInvalidFileNameChars lists, which covers path separators.
      return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
        && name != "." && name != "..";
    }
  } // end of rennorio_tracker

  // real time timer
  class timer
  {
    /// <summary>
    /// Deadline in DateTime ticks, so the timer expires once the current time reaches it.
    /// </summary>
    private long timeout_value;
    private long timeout_period;
    // constructor
    public timer(int timeout_ms)
    {
      Start(timeout_ms);
    }
    // start timer
    public void Start()
    {
      try
      {
        // Restarts with the period stored last, which is how Write rearms the read timer without
        // knowing its length.
        timeout_value = DateTime.Now.Ticks + timeout_period;
      }
      catch { }
    }
    // start timer with new ms value
    public void Start(int timeout_ms)
    {
      try
      {
        // For example, 10000 ms gives 100000000 ticks. Multiplying by a long keeps large
        // millisecond values from overflowing.
        timeout_period = timeout_ms * TimeSpan.TicksPerMillisecond;
        Start();
      }
      catch { }
    }
    // is timeout
    public bool IsTimeout()
    {
      return DateTime.Now.Ticks >= timeout_value;
    }
  }

  // program config class
  public class config
  {
    /// <summary>
    /// Check accepts a serial speed only if it equals one of these values.
    /// </summary>
    public static int[] SerialPortSpeed_list = { 1200, 2400, 9600, 19200, 38400, 57600, 115200, 230400, 460800 };
    public const int BytesPerPacket_min = 1;
    public const int BytesPerPacket_max = 255;
    public const int TCPPort_min = 1;
    public const int TCPPort_max = 65535;

    public bool Check()
    {
      bool result = false;
      try
      {
        // Only null fails here, so an empty port name passes, and every failed rule makes Check
        // return false instead of throwing.
        if (SerialPortName == null)
        {
          throw new Exception();
        }
        bool speed_listed = false;
        for (int i = 0; i < SerialPortSpeed_list.Length; i++)
        {
          if (SerialPortSpeed == SerialPortSpeed_list[i])
          {
            speed_listed = true;
            break;
          }
        }
        if (!speed_listed)
        {
          throw new Exception();
        }
        if (TCPPort < TCPPort_min || TCPPort > TCPPort_max)
        {
          throw new Exception();
        }
        // The upper bound of 255 matches the one-byte length field of each packet.
        if (BytesPerPacket < BytesPerPacket_min || BytesPerPacket > BytesPerPacket_max)
        {
          throw new Exception();
        }
        // A timeout of 0 is allowed.
        if (SerialPortTimeout < 0 || SocketTimeout < 0)
        {
          throw new Exception();
        }
        result = true;
      }
      catch { }
      return result;
    }

    public string SerialPortName = "";
    public int SerialPortSpeed = 115200;
    public int TCPPort = 9002;
    public int BytesPerPacket = 128;
    public int SerialPortTimeout = 2000;
    public int SocketTimeout = 30000;
  }
}/* END of brivalio.cs */
