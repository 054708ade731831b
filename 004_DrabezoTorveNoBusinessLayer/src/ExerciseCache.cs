using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Keeps track of loaded exercises
    /// </summary>
    public class ExerciseCache : BusinessObject
    {
        private readonly List<Exercise> mList;

        public ExerciseCache(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            mList = new List<Exercise>();
        }

        /// <summary>
        /// Returns data from list. Used to speed up title calculation.
        /// </summary>
        /// <returns></returns>
        public List<Exercise> GetData() => mList;

        /// <summary>
        /// Return true when the exercise is already loaded
        /// </summary>
        /// <param name="aExerciseId"></param>
        /// <returns></returns>
        public bool Contains(int aExerciseId)
        {
            // Each lookup is a linear scan under a lock on the list itself.
            lock (mList)
            {
                foreach (var ex in mList)
                {
                    if (ex.Id == aExerciseId)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Return exercise with given id from list. Load it if it is not already loaded.
        /// </summary>
        /// <param name="aExerciseId"></param>
        /// <returns></returns>
        public Exercise GetExercise(int aExerciseId)
        {
            lock (mList)
            {
                foreach (var exercise in mList)
                {
                    if (exercise.Id == aExerciseId)
                        return exercise;
                }

                // An id that is not in the cache is loaded here, which throws when the exercise
                // does not exist.
                var ex = new Exercise(ConnectedUser, aExerciseId);
                mList.Add(ex);
                return ex;
            }
        }

        /// <summary>
        /// Return exercise with given id from list. Load it if it is not already loaded.
        /// </summary>
        /// <param name="aExercise"></param>
        /// <returns></returns>
        public Exercise GetExercise(Exercise aExercise)
        {
            lock (mList)
            {
                foreach (var ex in mList)
                {
                    if (ex.Id == aExercise.Id)
                        return ex;
                }

                // When the id is already cached, the cached instance is returned and the argument
                // is dropped.
                mList.Add(aExercise);
                return aExercise;
            }
        }

        /// <summary>
        /// Update an exercise to the cache (by Id)
        /// </summary>
        /// <param name="aExercise"></param>
        public void UpdateExercise(Exercise aExercise)
        {
            // The lookup and the replace or add that follows run under the same lock.
            lock (mList)
            {
                if (Contains(aExercise.Id))
                {
                    var i = 0;
                    var n = mList.Count;
                    while (i < n)
                    {
                        if (mList[i].Id == aExercise.Id)
                        {
                            // The cached entry is replaced by this instance, so earlier holders keep
                            // the old object.
                            mList[i] = aExercise;
                            return;
                        }
                        i++;
                    }
                }
                else
                {
                    mList.Add(aExercise);
                }
            }
        }
    }
}
