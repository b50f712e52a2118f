/*
 * Stands in for the BVM port without hardware: Open and Close only flip a flag, Write discards its
 * text after a 2 ms pause, and reads return the reply queued by NextResponse, or '0' characters
 * when none is queued.
 */
using System;
using System.Threading;

namespace LowLevel
{	
	public class BvmPortSim:	BvmPort
	{
		Random rand = new Random();
		bool isOpen = true;
		const int SPLIT_REPLY_PERCENTAGE = 10;
		char[] response;

		public override void Open()
		{
			isOpen = true;
		}
		public override void Close()
		{
			isOpen = false;
		}
		public virtual bool IsOpen
		{
			get
			{
				return isOpen;
			}
		}
		/// <summary>
		/// Copies from the same offset of the queued reply into the buffer, and clears the reply
		/// once offset plus count reaches its end.
		/// </summary>
		public override int Read(char[] buffer, int offset, int count)
		{
			if (response != null)
			{
				int charCount = response.Length;
				// About one call in ten halves the request when more than 4 slots remain, so
				// callers see a reply arrive in two pieces.
				if (buffer.Length - offset > 4 && rand.Next(0, 100) < SPLIT_REPLY_PERCENTAGE)
				{
					count /= 2;
				}
				for (int i = 0; i < Math.Min(count, charCount - offset); i++)
				{
					buffer[i + offset] = response[i + offset];
				}
				if (offset + count >= charCount)
				{
					response = null;
				}
				// Asking past the end of the reply throws, like the real port does when no bytes
				// arrive.
				if (offset + count > charCount)
				{
					throw new TimeoutException("FT_Read");
				}
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					buffer[i] = '0';
				}
			}
			return count;
		}
		/// <summary>
		/// Returns at most length characters of the queued reply and always clears it; a reply
		/// shorter than length throws after clearing.
		/// </summary>
		public override String ReadString(int length)
		{
			String result;
			if (response != null)
			{
				int charCount = response.Length;
				result = new String(response, 0, Math.Min(length, charCount));
				response = null;
				if (charCount < length)
				{
					throw new TimeoutException("FT_Read");
				}
			}
			else
			{
				char[] array = new char[length];
				for (int i = 0; i < length; i++)
				{
					array[i] = '0';
				}
				result = new String(array, 0, length);
			}
			return result;
		}

		public override void Write(String text)
		{
			Thread.Sleep(2);
		}
		protected override void Dispose(bool disposing)
		{
		}
		/// <summary>
		/// The buffer is kept, not copied, and is used by the next Read or ReadString.
		/// </summary>
		public void NextResponse(char[] buffer)
		{
			response = buffer;
		}
	}
}
