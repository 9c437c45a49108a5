/*
 * Shows the messages of one thread, identified by a message number, from DokiMessageCache as chat
 * cells. Reload must run before the list is shown. It loads the messages, takes the writer of the
 * last item as the reference writer and reads whether the thread is friendly. It then notifies the
 * list. Messages by the reference writer use PostMyCell and all others use PostFriendCell.
 * Friendly threads get web links in their text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using Melvibex;
using Android.App;
using PCLDoki;

namespace AndroidVersion
{
	public class PostAdapter : BaseAdapter<DokiMessage>
	{
		long messageNo;
		List<DokiMessage> items;
		int writerNo;
		bool friendly;

		public long MessageNo { get { return messageNo; } }
		public int WriterNo { get { return writerNo; } }

		/// <summary>
		/// Only stores the number; items stays null until Reload, and Count reports 0 meanwhile.
		/// </summary>
		public PostAdapter(long msgNo) {
			messageNo = msgNo;
		}

		public void Reload(long msgNo) {
			messageNo = msgNo;
			items = DokiMessageCache.GetMessageList(messageNo);
			// For an empty list the reference writer is 0.
			if (items.Count > 0)
				writerNo = items[items.Count-1].writerNo;
			else
				writerNo = 0;
			friendly = DokiMessageCache.IsFriendly(messageNo);
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Finds the former first message in the reloaded list, for example returning 2 when two
		/// older messages now come before it, or -1 if it is gone. It needs a non-empty list
		/// beforehand and neither notifies nor recomputes writerNo.
		/// </summary>
		public int Refresh() {
			var last = items[0];
			items = DokiMessageCache.GetMessageList(messageNo);
			return items.FindIndex(item => item.messageNo == last.messageNo);
		}

		public override int Count {
			get { int result = 0;
				if (items != null)
					result = items.Count;
				return result;
			}
		}

		public override int ViewTypeCount {
			get {
				return 3;
			}
		}

		/// <summary>
		/// Type 0 for the reference writer and 1 otherwise, matching GetView's layout choice, so a
		/// recycled cell always has the right layout.
		/// </summary>
		public override int GetItemViewType(int position) {
			var item = items[position];
			if (item.writerNo != writerNo)
				return 1;
			else
				return 0;
		}

		public override DokiMessage this[int position] { get {
				if (position >= items.Count)
					return null;
				return items[position]; 
			} }

		public override long GetItemId(int position) {
			if (position >= items.Count)
				return 0;
			return items[position].messageNo; 
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			var message = items[position];
			var postCell = (PostCell)convertView;
			if (postCell == null){
				postCell = new PostCell(parent, (message.writerNo == writerNo) ? Resource.Layout.PostMyCell : Resource.Layout.PostFriendCell);
				InitCell(postCell, message);
			}
			BindCell(postCell, message);
			return postCell;
		}

		void InitCell(PostCell cell, DokiMessage item){
			UIHelper.BindText(cell, "DDPS2_Translate", null);
			UIHelper.BindText(cell, "DDPS2_Share", null);
			UIHelper.BindText(cell, "DDPS2_Copy", null);
		}

		void BindCell(PostCell cell, DokiMessage item) {
			cell.LinkOn(friendly);
			// A gender of 3 or a writer number below 10 is shown as an admin post; only other
			// writers get a gender icon and country flag.
			if (item.genderOfWriter == 3 || item.writerNo < 10) {
				cell.FromAdmin();
			} else {
				cell.SetGenderOfWriter(item.genderOfWriter);
				cell.SetFlag(item.locale);	
			}
			cell.MessageText = item.message;
			cell.SetDate(item.createdDate);
			cell.SetPicture(item.HasPicture, item.messageNo);
		}



	}
}
