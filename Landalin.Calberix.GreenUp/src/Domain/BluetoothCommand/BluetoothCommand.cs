/*
 * Builds and checks the byte frames sent to and received from a station over Bluetooth. A frame
 * holds a start byte, a function code, a register code, optional data bytes, an end byte and a
 * two-byte CRC. That CRC comes from CRCHelper.ModRTU_CRC over all bytes before it, written as four
 * hex digits and turned back into bytes. Callers supply the conversion between data and bytes: one
 * delegate encodes Data for sending, and another decodes the data slice of a reply.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;

namespace Landalin.Calberix.GreenUp.Domain.BluetoothCommand
{
	public class BluetoothCommand<T>
	{
		/// <summary>
		/// Holds the CRC bytes from the most recent build.
		/// </summary>
		private byte[] CRC;
		public byte DebutTrame { get; set; } = 0x01;
		public T Data { get; set; }
		public byte FinTrame { get; set; } = 0xFF;
		public CodesFonction CodeFonction { get; set; }
		public CodesRegistre CodeRegistre { get; set; }

		public BluetoothCommand(CodesFonction fonction, CodesRegistre registre)
		{
			this.CodeFonction = fonction;
			this.CodeRegistre = registre;
		}

		public BluetoothCommand(CodesFonction fonction, CodesRegistre registre, T data) : this(fonction, registre)
		{
			this.Data = data;
		}

		/// <summary>
		/// The frame is the start byte, the function code, the register code, the encoded data and
		/// the end byte, followed by the CRC computed over those bytes.
		/// </summary>
		public byte[] BuildTrameCommand(Func<T, byte[]> dataToByteArray)
		{
			var commandTrame = new List<byte>();

			commandTrame.Add(DebutTrame);
			commandTrame.Add((byte)CodeFonction);
			commandTrame.Add((byte)CodeRegistre);
			commandTrame.AddRange(dataToByteArray(Data));
			commandTrame.Add(FinTrame);

			CRC = CRCHelper.ModRTU_CRC(commandTrame.ToArray()).ToString("X4").HexStringToByteArray();

			commandTrame.AddRange(CRC);

			byte[] trame = commandTrame.ToArray();

			// The finished frame is checked with the same test used on replies, so any frame this
			// method returns passes FormatTrameIsCorrect.
			if (!FormatTrameIsCorrect(trame))
				throw new BluetoothTrameFormatIncorrect();

			return trame;
		}

		/// <summary>
		/// Builds the same frame with no data bytes, giving six bytes in all.
		/// </summary>
		public byte[] BuildTrameCommand()
		{
			var commandTrame = new List<byte>();

			commandTrame.Add(DebutTrame);
			commandTrame.Add((byte)CodeFonction);
			commandTrame.Add((byte)CodeRegistre);
			commandTrame.Add(FinTrame);

			CRC = CRCHelper.ModRTU_CRC(commandTrame.ToArray()).ToString("X4").HexStringToByteArray();

			commandTrame.AddRange(CRC);

			byte[] trame = commandTrame.ToArray();

			if (!FormatTrameIsCorrect(trame))
				throw new BluetoothTrameFormatIncorrect();

			return trame;
		}

		/// <summary>
		/// The CRC is checked first, then the echoed start byte and the two codes. Otherwise a
		/// reply to another command is rejected.
		/// </summary>
		public TResult GetDataFromTrameResult<TResult>(byte[] trameResultBytes, Func<byte[], TResult> buildData)
		{
			if (!FormatTrameIsCorrect(trameResultBytes))
				throw new BluetoothTrameFormatIncorrect();

			if (!ResultCorrespond(trameResultBytes))
				throw new BluetoothTrameResultIncorrect();

			// Drops the three header bytes and the three trailing bytes, the end byte and the CRC.
			// For example, a 9-byte reply yields data bytes 3 to 5. The end byte is not compared.
			byte[] trameDataResult = trameResultBytes.Skip(3).Take(trameResultBytes.Length - 6).ToArray();

			return buildData(trameDataResult);
		}

		public bool ResultCorrespond(byte[] trameResultBytes)
		{
			return trameResultBytes[0] == DebutTrame &&
				trameResultBytes[1] == (byte)CodeFonction &&
				trameResultBytes[2] == (byte)CodeRegistre;
		}

		public bool FormatTrameIsCorrect(byte[] trameResultBytes)
		{
			// The length test comes first in the && chain, so frames shorter than six bytes fail
			// before either CRC index is read.
			byte[] crc = CRCHelper.ModRTU_CRC(trameResultBytes.Take(trameResultBytes.Length - 2).ToArray()).ToString("X4").HexStringToByteArray();
			return trameResultBytes.Length >= 6 &&
				trameResultBytes[trameResultBytes.Length - 2] == crc[0] &&
				trameResultBytes[trameResultBytes.Length - 1] == crc[1];
		}
	}

	public static class BluetoothCommand
	{
		public static BluetoothCommand<T> BuildCommandFromTrame<T>(byte[] trame, Func<byte[], T> buildData)
		{
			// Slices the data the same way as GetDataFromTrameResult, then casts bytes 1 and 2 to
			// the codes. No format or CRC check is done here.
			byte[] trameDataResult = trame.Skip(3).Take(trame.Length - 6).ToArray();
			return new BluetoothCommand<T>((CodesFonction)trame[1], (CodesRegistre)trame[2], buildData(trameDataResult));
		}
	}
}
