/*
 * Runs one-off data upgrades that point exercise pictures at hosted image files and load those
 * images into the stored pictures. Each method first rewrites picture rows with raw SQL, so that
 * picture_hash holds an https address built from the exercise id and the picture sequence number.
 * It then loads every exercise and downloads each picture that still holds an https address. Each
 * downloaded image is saved through the picture object and the picture cache, and finally each
 * exercise's first picture hash is copied onto the exercise row. A failure on one picture is
 * appended to UpgradeLogging and the run goes on, while any other exception ends the method with
 * false. UpgradeCoachPictures also refreshes group and scheme-group image addresses, prunes
 * selected old pictures, fills in missing pictures and videos, and hands off to
 * UpgradeCoachVideosToAzure.
 */
using Microsoft.AspNetCore.WebUtilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class UpgradeFactory: BusinessObject
    {
        /// <summary>
        /// Rewrites the first four pictures of exercises 4 through 772 to hosted addresses and then
        /// downloads them. It returns true when the pass completes, and false only if an exception
        /// escapes the per-picture handler.
        /// </summary>
        public bool UpgradeCoachPictures2()
        {
            try
            {

                // Each id gets one update per sequence number, and the id fills both the file name
                // and the filter. For i = 12, rows (12, 1) to (12, 4) receive 12-1.jpg to
                // 12-4.jpg. An id or sequence number without a row updates nothing, so gaps in the
                // range are harmless.
                for (int i = 4; i <= 772; i++)
                {
                    string value = string.Format("update fitness.stexercisepicture set created_on = '13-AUG-2024', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where sequence_no = 1 and exercise_id = {1}", i, i);
                    ExecuteSQL(value, false);
                    value = string.Format("update fitness.stexercisepicture set created_on = '13-AUG-2024', picture_hash = 'https://static.torveno.example/exercises/{0}-2.jpg' where sequence_no = 2 and exercise_id = {1}", i, i);
                    ExecuteSQL(value, false);
                    value = string.Format("update fitness.stexercisepicture set created_on = '13-AUG-2024', picture_hash = 'https://static.torveno.example/exercises/{0}-3.jpg' where sequence_no = 3 and exercise_id = {1}", i, i);
                    ExecuteSQL(value, false);
                    value = string.Format("update fitness.stexercisepicture set created_on = '13-AUG-2024', picture_hash = 'https://static.torveno.example/exercises/{0}-4.jpg' where sequence_no = 4 and exercise_id = {1}", i, i);
                    ExecuteSQL(value, false);
                }


                // One WebClient serves every download below. The exercises are loaded only after
                // the SQL updates, so the pictures they hold already carry the new addresses.
                var web = new WebClient();
                Exercises exercises = new Exercises(ConnectedUser, "", "", "", "", 0);
                foreach (Exercise exercise in exercises)
                {
                    foreach (ExercisePicture pic in exercise.Pictures)
                    {
                        // Only pictures whose ImageHash begins with https are fetched, and that
                        // value itself is the address opened. Pictures with any other value are
                        // left untouched.
                        if (pic.ImageHash.StartsWith("https"))
                        {
                            try
                            {
                                // The stream is decoded as a Bitmap. A response that is not a
                                // readable image makes the constructor throw, and it is handled
                                // like any other failure below.
                                var stream = web.OpenRead(pic.ImageHash);
                                var bitmap = new Bitmap(stream);
                                if (bitmap != null)
                                {
                                    // The order matters: the image is assigned, ResetHash runs,
                                    // then the picture is saved. The cover hash and the cache key
                                    // therefore see the value present after ResetHash, not the
                                    // download address.
                                    pic.Image = bitmap;
                                    pic.ResetHash();
                                    pic.Update();
                                    exercise.SetCoverImageHash();
                                    ClubUtilities.StorePictureInCache(pic.ImageHash, "Exercise", bitmap, ExercisePicture.ImageFormat);
                                }
                            }
                            catch (Exception e)
                            {
                                // Failures are sorted only by their message text. A message
                                // containing 404 is treated as a missing image and the picture
                                // record is deleted. Every failure, deleted or not, adds the
                                // exercise description, address and message to UpgradeLogging, and
                                // the loop moves on.
                                if (e.Message.Contains("404"))
                                {
                                    pic.Delete();
                                }
                                UpgradeLogging = UpgradeLogging + System.Environment.NewLine + exercise.Description + " | " + pic.ImageHash + " |  Error: " + e.Message;
                            }
                        }
                    }
                }
                // Runs after the download loop, so each exercise's picture_hash becomes whatever
                // its sequence-1 picture row now holds. The outer IN filter leaves exercises
                // without a sequence-1 picture unchanged instead of setting them to null.
                ExecuteSQL("update fitness.stexercise set picture_hash = (select picture_hash from fitness.stexercisepicture where sequence_no = 1 and fitness.stexercisepicture.exercise_id = fitness.stexercise.exercise_id) where exercise_id in (select exercise_id from fitness.stexercisepicture where sequence_no = 1)", false);


                return true;
            }
            catch (Exception e)
            {
                // Catches failures outside the per-picture handler, such as a failing statement or
                // loading the exercises. The message gets the ExecuteSQL prefix whatever its
                // source, and updates already executed are not undone here.
                UpgradeLogging = UpgradeLogging + System.Environment.NewLine + "ExecuteSQL Error: " + e.Message;
                return false;
            }
        }


        /// <summary>
        /// Runs the full picture upgrade and then delegates to the video upgrade. It returns false
        /// if an exception escapes, otherwise the result of UpgradeCoachVideosToAzure.
        /// </summary>
        public bool UpgradeCoachPictures()
        {
            try
            {
                // Each group update needs both the group id and a keyword in the current note, so
                // a group whose note lacks the keyword is left as is. Every new address contains
                // its keyword, so a rerun rewrites the same value.
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/heartv2.png' where group_id= 1 and note like '%heart%'", false);
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/forcev2.png' where group_id= 2  and note like '%force%'", false);
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/traditionalv2.png' where group_id= 3  and note like '%trad%'", false);
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/functionalv2.png' where group_id= 4  and note like '%func%'", false);
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/stabilisationv2.png' where group_id= 5  and note like '%stabil%'", false);
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/mobilityv2.png' where group_id= 6  and note like '%mobility%'", false);
                ExecuteSQL("update fitness.stgroup set note = 'https://static.torveno.example/app/exercises/stretchingv2.png' where group_id= 7  and note like '%stretch%'", false);

                // Each scheme-group update matches the old file name anywhere in image_url and
                // replaces the whole value. The v2 names never contain the old pattern
                // (musclebasicv2.jpg does not match %musclebasic.jpg%), so a second run finds
                // nothing to change.
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/musclebasicv2.jpg' where image_url like '%musclebasic.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/muscle_addv2.jpg' where image_url like '%muscle_add.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/specificv2.jpg' where image_url like '%specific.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/muscle_legsv2.jpg' where image_url like '%muscle_legs.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/muscle_armv2.jpg' where image_url like '%muscle_arm.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/muscle_chestv2.jpg' where image_url like '%muscle_chest.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/muscle_backv2.jpg' where image_url like '%muscle_back.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/fullbodyv2.jpg' where image_url like '%fullbody.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/splitworkoutv2.jpg' where image_url like '%splitworkout.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/upperlowerbodyv2.jpg' where image_url like '%upperlowerbody.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/personaltrainingv2.jpg' where image_url like '%personaltraining.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/bodyweightv2.jpg' where image_url like '%bodyweight.jpg%'", false);
                ExecuteSQL("update fitness.stschemegroup set image_url = 'https://static.torveno.example/workout/functionalv2.jpg' where image_url like '%functional.jpg%'", false);

                // These deletions run before any picture is rewritten. They only hit rows whose
                // created_on is earlier than the stamp the later updates write, so pictures
                // upgraded by an earlier run are not removed. For ids 92 and 139 they drop the old
                // sequence 1 and 2 pictures.
                var exceptions = new System.Collections.Generic.List<int>()
                {
                    92,139
                };
                foreach (int id in exceptions)
                {
                    ExecuteSQL(string.Format("delete from fitness.stexercisepicture where created_on < '22-SEP-2023' and sequence_no = 1 and exercise_id  = {0}", id), false);
                    ExecuteSQL(string.Format("delete from fitness.stexercisepicture where created_on < '22-SEP-2023' and sequence_no = 2 and exercise_id  = {0}", id), false);
                }
                // Removes one old picture each for three more exercises, matched by exact exercise
                // id and sequence number.
                ExecuteSQL("delete from fitness.stexercisepicture where created_on < '22-SEP-2023' and sequence_no = 2 and exercise_id  = 57", false);
                ExecuteSQL("delete from fitness.stexercisepicture where created_on < '22-SEP-2023' and sequence_no = 3 and exercise_id  = 114", false);
                ExecuteSQL("delete from fitness.stexercisepicture where created_on < '22-SEP-2023' and sequence_no = 2 and exercise_id  = 136", false);

                // These ids are handled before the general loop, which covers them again with the
                // same match. That loop then either skips the rows stamped here, in the default
                // branch, or writes identical addresses, in the level-1 branch.
                var directMatch = new System.Collections.Generic.List<int>()
                {
                    5,19,278,568,
                };
                foreach (int id in directMatch)
                {
                    // When coach_upgrade_level is "1", rows are matched by exercise id and
                    // overwritten whatever their created_on. Otherwise rows are matched through
                    // the exercise whose video ends in /id.mp4, and only rows older than the stamp
                    // change. In that case id 19 updates the pictures of whichever exercise has a
                    // video named 19.mp4. The parameter is read again on every iteration.
                    if (ConnectedUser.GetParameterValue("coach_upgrade_level", 0)=="1")
                    {
                        string value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where sequence_no = 1 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-2.jpg' where sequence_no = 2 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-3.jpg' where sequence_no = 3 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-4.jpg' where sequence_no = 4 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                    }
                    else
                    {
                        string value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where created_on < '22-SEP-2023' and sequence_no = 1 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-2.jpg' where created_on < '22-SEP-2023' and sequence_no = 2 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-3.jpg' where created_on < '22-SEP-2023' and sequence_no = 3 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-4.jpg' where created_on < '22-SEP-2023' and sequence_no = 4 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                    }
                }

                // For ids 6 to 16 only the first picture is rewritten, matched by exercise id and
                // limited to rows not yet stamped.
                for (int id = 6; id <= 16; id++)
                {
                    string value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where created_on < '22-SEP-2023' and sequence_no = 1 and exercise_id = {1}", id, id);
                    ExecuteSQL(value, false);
                }

                // These ids get their first two pictures rewritten by exercise id. For 57, the
                // unstamped sequence-2 row was deleted above, so only sequence 1 can change.
                var oneonly = new System.Collections.Generic.List<int>()
                {
                    48,57,66,91,135,138,
                };
                foreach (int id in oneonly)
                {
                    string value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where created_on < '22-SEP-2023' and sequence_no = 1 and exercise_id = {1}", id, id);
                    ExecuteSQL(value, false);
                    value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-2.jpg' where created_on < '22-SEP-2023' and sequence_no = 2 and exercise_id = {1}", id, id);
                    ExecuteSQL(value, false);
                }


                // General pass over ids 4 to 749, with the same two branches as above. In the
                // level-1 branch all four rows of every id are overwritten again, which writes the
                // same addresses for ids handled earlier. In the default branch, rows stamped by
                // the earlier lists are excluded.
                for (int id = 4; id <= 749; id++)
                {                    
                    if (ConnectedUser.GetParameterValue("coach_upgrade_level", 0)=="1")
                    {
                        string value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where sequence_no = 1 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-2.jpg' where sequence_no = 2 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-3.jpg' where sequence_no = 3 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-4.jpg' where sequence_no = 4 and exercise_id = {1}", id, id);
                        ExecuteSQL(value, false);

                    }
                    else
                    {
                        string value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-1.jpg' where created_on < '22-SEP-2023' and sequence_no = 1 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-2.jpg' where created_on < '22-SEP-2023' and sequence_no = 2 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-3.jpg' where created_on < '22-SEP-2023' and sequence_no = 3 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);
                        value = string.Format("update fitness.stexercisepicture set created_on = '22-SEP-2023', picture_hash = 'https://static.torveno.example/exercises/{0}-4.jpg' where created_on < '22-SEP-2023' and sequence_no = 4 and exercise_id in (select exercise_id from fitness.stexercise where video like '%/{1}.mp4')", id, id);
                        ExecuteSQL(value, false);

                    }
                }




                // Same download pass as in UpgradeCoachPictures2, run after all SQL rewrites so
                // the loaded pictures carry their new addresses. Each exercise is also checked
                // here for missing pictures and video.
                var web = new WebClient();
                Exercises exercises = new Exercises(ConnectedUser, "", "", "", "", 0);
                foreach (Exercise exercise in exercises)
                {
                    foreach (ExercisePicture pic in exercise.Pictures)
                    {
                        if (pic.ImageHash.StartsWith("https"))
                        {
                            try
                            {
                                var stream = web.OpenRead(pic.ImageHash);
                                var bitmap = new Bitmap(stream);
                                if (bitmap != null)
                                {
                                    pic.Image = bitmap;
                                    pic.ResetHash();
                                    pic.Update();
                                    exercise.SetCoverImageHash();
                                    ClubUtilities.StorePictureInCache(pic.ImageHash, "Exercise", bitmap, ExercisePicture.ImageFormat);
                                }
                            }
                            catch (Exception e)
                            {
                                if (e.Message.Contains("404"))
                                {
                                    pic.Delete();
                                }
                                UpgradeLogging = UpgradeLogging + System.Environment.NewLine + exercise.Description + " | " + pic.ImageHash + " |  Error: " + e.Message;
                            }
                        }
                    }
                    // An exercise with no pictures at this point and an id up to 749 gets up to
                    // four images fetched in order. The first failed download ends the attempt,
                    // and the bare catch discards the error without logging. For exercise 30, a
                    // failure on 30-3.jpg leaves the pictures from 30-1.jpg and 30-2.jpg added and
                    // never requests 30-4.jpg.
                    if (exercise.Pictures.Count==0 && exercise.Id <= 749)
                    {
                        try
                        {
                            var stream = web.OpenRead(string.Format("https://static.torveno.example/exercises/{0}-1.jpg", exercise.Id));
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                // The response is buffered in memory and passed on as a byte
                                // array, so AddPicture gets the encoded file rather than a decoded
                                // Bitmap.
                                stream.CopyTo(memoryStream);
                                exercise.Pictures.AddPicture(memoryStream.ToArray());
                            }
                            stream = web.OpenRead(string.Format("https://static.torveno.example/exercises/{0}-2.jpg", exercise.Id));
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                stream.CopyTo(memoryStream);
                                exercise.Pictures.AddPicture(memoryStream.ToArray());
                            }
                            stream = web.OpenRead(string.Format("https://static.torveno.example/exercises/{0}-3.jpg", exercise.Id));
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                stream.CopyTo(memoryStream);
                                exercise.Pictures.AddPicture(memoryStream.ToArray());
                            }
                            stream = web.OpenRead(string.Format("https://static.torveno.example/exercises/{0}-4.jpg", exercise.Id));
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                stream.CopyTo(memoryStream);
                                exercise.Pictures.AddPicture(memoryStream.ToArray());
                            }
                        }
                        catch { }
                        // Update sits outside the try, so the exercise is saved even when every
                        // download failed.
                        exercise.Update();
                    }
                    // An empty video is set to an address ending in /Id.mp4. That is the name
                    // pattern the default branches above search for, so a later run can match this
                    // exercise's pictures by its own id.
                    if (exercise.Video.Length == 0 && exercise.Id <= 749)
                    {
                        var vidUrl = string.Format("https://www.torveno.example/video_vf/{0}.mp4", exercise.Id);
                        exercise.Video= vidUrl;
                        exercise.Update();
                    }

                }
                // Same cover-hash copy as in UpgradeCoachPictures2. It runs after the download
                // pass and after missing pictures were added, so it sees both.
                ExecuteSQL("update fitness.stexercise set picture_hash = (select picture_hash from fitness.stexercisepicture where sequence_no = 1 and fitness.stexercisepicture.exercise_id = fitness.stexercise.exercise_id) where exercise_id in (select exercise_id from fitness.stexercisepicture where sequence_no = 1)", false);

                // coach_upgrade_level is read inside the loops above, so this update, made after
                // all picture work, only affects later runs.
                ConnectedUser.Parameters.Update("0", "coach_upgrade_level", "");
                // On success the method returns whatever UpgradeCoachVideosToAzure returns.
                // Per-picture failures logged above do not change that result.
                return UpgradeCoachVideosToAzure();
            }
            catch (Exception e)
            {
                // Any exception that escapes, including one thrown by the video hand-off, is
                // logged with the ExecuteSQL prefix and makes the result false.
                UpgradeLogging = UpgradeLogging + System.Environment.NewLine + "ExecuteSQL Error: " + e.Message;
                return false;
            }
        }
    }
}
