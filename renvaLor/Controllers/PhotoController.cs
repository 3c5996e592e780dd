/*
 * Shows one contest photo and moves through the photos next to it. Load reads the route parameters
 * into the public fields, clears the model and calls Rebuild. Rebuild loads the row for PhotoID
 * from A_Photo, or from T_VotePhoto for the vote-selection list. The navigation methods find the
 * current position in the parent controller's photo list for the current ListType and step one
 * place. They then store the new PhotoID and call Rebuild(true), which refills the existing Photo
 * object. Every database access here takes the lock on BLService.login, which PhotoListController
 * also uses, so these reads never overlap other code holding that lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace renvaLor.Controllers
{
    public class PhotoController : MXController<Photo>
    {
        /// <summary>
        /// Set by Load from the MainMenu parameter, defaulting to "all".
        /// </summary>
        public string MenuGroup;
        public int ContestID;
        public int PhotoID;
        /// <summary>
        /// Set from the FinishAfterVote parameter; 0 when that parameter is absent.
        /// </summary>
        public int FinishAfterVote;
        /// <summary>
        /// Chooses which of the parent's lists navigation walks, and whether Rebuild reads
        /// T_VotePhoto (voteselection) or A_Photo (every other type).
        /// </summary>
        public PhotoListType ListType;

        /// <summary>
        /// A missing key falls back to the default shown in the else branch. A key that is present
        /// but holds a non-numeric value makes Int32.Parse throw FormatException. PhotoListType
        /// arrives as the integer value of the enum member.
        /// </summary>
        public override string Load(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("MainMenu"))
                MenuGroup = parameters["MainMenu"];
            else
                MenuGroup = "all";
            if (parameters.ContainsKey("Contest"))
                ContestID = Int32.Parse(parameters["Contest"]);
            else
                ContestID = 0;
            if (parameters.ContainsKey("Photo"))
                PhotoID = Int32.Parse(parameters["Photo"]);
            else
                PhotoID = 0;
            if (parameters.ContainsKey("FinishAfterVote"))
                FinishAfterVote = Int32.Parse(parameters["FinishAfterVote"]);
            else
                FinishAfterVote = 0;
            if (parameters.ContainsKey("PhotoListType"))
                ListType = (PhotoListType)Int32.Parse(parameters["PhotoListType"]);
            else
                ListType = PhotoListType.recent;

            // With Model cleared, Rebuild builds a new Photo, so the false passed below makes no
            // difference on this first load.
            Model = null;
            Utility.AddToTextLog("PhotoController load ID=" + PhotoID);

            Rebuild(false);
            return "";
        }

        /// <summary>
        /// With a null Model it builds a Photo from the row. Otherwise it refreshes the vote fields
        /// (CanVote, Rating, Ranking, Score) in place, and only when idchanged is true also the
        /// identity and descriptive fields. The navigation methods pass true after changing
        /// PhotoID; passing false there would pair the old photo's annotation and file with the new
        /// photo's votes. If no row matches, Model stays as it was, which right after Load means
        /// null.
        /// </summary>
        public void Rebuild(bool idchanged)
        {
            lock (BLService.login)
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();

                    String cmd = "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID,Score from ";
                    // Only voteselection reads T_VotePhoto; the default recent and all other types
                    // read A_Photo.
                    if (ListType != PhotoListType.voteselection)
                        cmd += " A_Photo ";
                    else
                        cmd += " T_VotePhoto ";
                    cmd += " where ID=" + PhotoID;
                    using (SqliteDataReader reader = DbHelper.ExecSQL(conn, cmd))
                    {
                        if (reader.Read())
                        {
                            if (Model == null)
                            {
                                // Columns are read by position, so the select list above must keep
                                // this order. CanVote is stored as an integer, and any positive
                                // value counts as true.
                                Model = new Photo(reader.GetInt32(0),
                                    reader.GetInt32(1),
                                    reader.GetString(2),
                                    Translations.ParseServerTime(reader.GetString(3)),
                                    reader.GetString(4),
                                    reader.GetString(5),
                                    reader.GetString(6),
                                    reader.GetInt32(7),
                                    reader.GetInt32(8) > 0,
                                    reader.GetInt32(9),
                                    reader.GetInt32(10),
                                    reader.GetDecimal(11));
                                // A viewing is registered only for photos the user can still vote
                                // on.
                                if (Model.CanVote)
                                    BLService.RegisterPhotoViewing(PhotoID);
                            }
                            else
                            {
                                Model.CanVote = reader.GetInt32(8) > 0;
                                Model.Rating = reader.GetInt32(7);
                                Model.Ranking = reader.GetInt32(9);
                                Model.Score = reader.GetDecimal(11);
                                if (idchanged)
                                {
                                    Model.ID = reader.GetInt32(0);
                                    Model.ContestID = reader.GetInt32(1);
                                    Model.Annotation = reader.GetString(2);
                                    Model.SubmitTime = Translations.ParseServerTime(reader.GetString(3));
                                    Model.FileUID = reader.GetString(4);
                                    Model.FileType = reader.GetString(5);
                                    Model.Username = reader.GetString(6);
                                    Model.AccountID = reader.GetInt32(10);
                                    // This uses the refreshed ID, so the newly shown photo is the
                                    // one registered.
                                    if (Model.CanVote)
                                        BLService.RegisterPhotoViewing(Model.ID);
                                }
                            }
                        }
                        reader.Close();
                    }

                    conn.Close();
                }
            }
        }

 		public override void Cleanup()
		{
			
		}	
	
        /// <summary>
        /// Counts A_Comment rows for the current PhotoID under the same lock as Rebuild; it reads
        /// PhotoID only and leaves Model untouched.
        /// </summary>
        public int GetCommentsCount()
        {
            int res = 0;
            lock (BLService.login)
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader reader = DbHelper.ExecSQL(conn, "select count(*) from A_Comment where PhotoID=" + PhotoID))
                    {
                        if (reader.Read())
                        {
                            res = reader.GetInt32(0);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            return res;
        }



        /// <summary>
        /// Returns the photo before ID in the parent's list for ListType and changes neither
        /// PhotoID nor Model. The branches are tried in order and the first match returns. A parent
        /// that implements IPhotoListController is therefore handled there, even if it is also one
        /// of the concrete types below. At position 0 there is no earlier photo and null is
        /// returned; a parent of none of these kinds also gives null.
        /// </summary>
        public Photo GetPrevPhoto(int ID)
        {

            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                int pos = list.GetPhotoList().GetPosByID(ListType, ID);
                if (pos > 0)
                    pos--;
                else
                    return null;
                return list.GetPhotoList().GetPos(ListType, pos);             
            }
            // This matches only the exact VoteListController type, not its subclasses.
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                int pos = list.GetPhotoList().GetPosByID(ListType, ID);
                if (pos > 0)
                    pos--;
                else
                    return null;
                return list.GetPhotoList().GetPos(ListType, pos); 
            }
            if (ParentController.GetType() == typeof(PhotoCarouselController))
            {
                PhotoCarouselController list = (PhotoCarouselController)ParentController;
                int pos = list.GetPhotoList().GetPosByID(ListType, ID);
                Utility.AddToTextLog("get prev pos=" + pos);
                if (pos > 0)
                    pos--;
                else
                    return null;
                return list.GetPhotoList().GetPos(ListType, pos);
            }
            return null;
        }

        /// <summary>
        /// Forward counterpart of GetPrevPhoto: it steps ahead unless ID is at the last position.
        /// With 5 photos, position 2 gives the photo at position 3, and position 4 gives null.
        /// </summary>
        public Photo GetNextPhoto(int ID)
        {
            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                int pos = list.GetPhotoList().GetPosByID(ListType, ID);
                if (pos < list.GetPhotoList().GetCount(ListType) - 1)
                    pos++;
                else
                    return null;
                return list.GetPhotoList().GetPos(ListType, pos); 
            }
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                int pos = list.GetPhotoList().GetPosByID(ListType, ID);
                if (pos < list.GetPhotoList().GetCount(ListType) - 1)
                    pos++;
                else
                    return null;
                return list.GetPhotoList().GetPos(ListType, pos); 
            }
            if (ParentController.GetType() == typeof(PhotoCarouselController))
            {
                PhotoCarouselController list = (PhotoCarouselController)ParentController;
                int pos = list.GetPhotoList().GetPosByID(ListType, ID);
                if (pos < list.GetPhotoList().GetCount(ListType) - 1)
                    pos++;
                else
                    return null;
                return list.GetPhotoList().GetPos(ListType, pos);
            }
            return null;
        }

        /// <summary>
        /// Sets PhotoID from the photo at pos and reloads it. The checks do not exclude each other:
        /// every matching branch runs and the last one wins. Rebuild(true) runs even when no branch
        /// matched, which reloads the unchanged PhotoID.
        /// </summary>
        public void GetPhotoByPos(int pos)
        {
            if (ParentController is IPhotoCarouselController)
            {
                IPhotoCarouselController list = (IPhotoCarouselController)ParentController;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
            }            
            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
            }
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
            }
            Rebuild(true);
        }

        /// <summary>
        /// Moves PhotoID one place back in the parent's list and reloads it with its identity
        /// fields refreshed. It returns false and changes nothing at the first position, or when
        /// the parent is none of the handled kinds. Unlike GetPrevPhoto, it checks the carousel
        /// interface first.
        /// </summary>
        public bool MoveLeft()
        {
            if (ParentController is IPhotoCarouselController)
            {
                IPhotoCarouselController list = (IPhotoCarouselController)ParentController;
                int pos = 0;
                pos = list.GetPhotoList().GetPosByID(ListType, PhotoID);
                if (pos > 0)
                    pos--;
                else
                    return false;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
                Rebuild(true);
                return true;
            }
            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                int pos = 0;
                pos = list.GetPhotoList().GetPosByID(ListType, PhotoID);
                if (pos > 0)
                    pos--;
                else
                    return false;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
                Rebuild(true);
                return true;
            }
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                int pos = 0;
                pos = list.GetPhotoList().GetPosByID(ListType, PhotoID);
                if (pos > 0)
                    pos--;
                else
                    return false;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
                Rebuild(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Forward counterpart of MoveLeft, but it takes the upper bound from the Count of
        /// GetListByType instead of GetCount. With 3 photos and PhotoID at position 2, the test 2
        /// &lt; 2 fails and false is returned.
        /// </summary>
        public bool MoveRight()
        {
            if (ParentController is IPhotoCarouselController)
            {
                IPhotoCarouselController list = (IPhotoCarouselController)ParentController;
                int pos = 0;
                pos = list.GetPhotoList().GetPosByID(ListType, PhotoID);
                if (pos < list.GetPhotoList().GetListByType( ListType).Count - 1)
                    pos++;
                else
                {
                    return false;
                }
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
                Rebuild(true);
                return true;
            }
            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                int pos = 0;
                pos = list.GetPhotoList().GetPosByID(ListType, PhotoID);
                if (pos < list.GetPhotoList().GetListByType(ListType).Count - 1)
                    pos++;
                else
                    return false;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
                Rebuild(true);
                return true;
            }
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                int pos = 0;
                pos = list.GetPhotoList().GetPosByID(ListType, PhotoID);
                if (pos < list.GetPhotoList().GetListByType(ListType).Count - 1)
                    pos++;
                else
                    return false;
                PhotoID = list.GetPhotoList().GetPos(ListType, pos).ID;
                Rebuild(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Number of photos in the parent's list for ListType, or 0 when the parent is none of the
        /// handled kinds.
        /// </summary>
        public int GetCount()
        {
            if (ParentController is IPhotoCarouselController)
            {
                IPhotoCarouselController list = (IPhotoCarouselController)ParentController;
                return list.GetPhotoList().GetCount(ListType);
            }
            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                return list.GetPhotoList().GetCount(ListType);
            }
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                return list.GetPhotoList().GetCount(ListType);
            }
            return 0;
        }

        /// <summary>
        /// Position of ID in the parent's list for ListType. It returns -1 itself only when the
        /// parent is none of the handled kinds; otherwise it passes on whatever the list's
        /// GetPosByID gives.
        /// </summary>
        public int GetPosByID(int ID)
        {
            if (ParentController is IPhotoCarouselController)
            {
                IPhotoCarouselController list = (IPhotoCarouselController)ParentController;
                return list.GetPhotoList().GetPosByID(ListType, ID);
            }
            if (ParentController is IPhotoListController)
            {
                IPhotoListController list = (IPhotoListController)ParentController;
                return list.GetPhotoList().GetPosByID(ListType, ID);
            }
            if (ParentController.GetType() == typeof(VoteListController))
            {
                VoteListController list = (VoteListController)ParentController;
                return list.GetPhotoList().GetPosByID(ListType, ID);                
            }
            return -1;
        }

        /// <summary>
        /// Reloads the parent carousel's lists from the database, using the carousel's own menu
        /// group and contest but this controller's ListType; it does nothing for other parents.
        /// </summary>
        public void ParentRebuild()
        {
            if(ParentController is PhotoCarouselController)
            {
                PhotoCarouselController parController = (PhotoCarouselController)ParentController;
                parController.Rebuild(parController.MenuGroup, parController.ContestID, ListType);
            }
        }
    }
}
