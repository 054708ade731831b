using System;
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    /// Static data-access class for equipment in Fitness.STMATERIAL, including its stored picture.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLMaterials {
        /// <summary>
        /// Run UpdateByMaterialId query
        /// </summary>
        /// <param name="description">The material itself</param>
        /// <param name="active">Active betekent dat het materiaal gebruikt kan worden in online oefeningen. Vanaf schema versie 3.8.9</param>
        /// <param name="note">De informatie achter de tekst "meer informatie"</param>
        /// <param name="material_id">Het nummer van het materiaal</param>
        public static int UpdateByMaterialId(SqlConnection aConnection, string description, bool active, string note, int material_id) {
      // Only description is checked. A null note overwrites the existing note with NULL.
      if (description == null) {
        throw new System.ArgumentNullException("description");
      }
      const string updateByMaterialIdSql = @"UPDATE    Fitness.STMATERIAL
SET             description = @description, active = @active, note = @note
WHERE     (material_id = @material_id)";

      return aConnection.Execute(updateByMaterialIdSql, new AdapterParameters()
        .Add("@description", SqlDbType.NVarChar, 150, description)
        .Add("@active", SqlDbType.Bit, 1, active)
        .Add("@note", SqlDbType.NVarChar, 255, note)
        .Add("@material_id", SqlDbType.Int, 4, material_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run DeleteByMaterial query
    /// </summary>
    /// <param name="material_id">The ID of the material</param>
    public static int DeleteByMaterial(SqlConnection aConnection, int material_id) {
      // This deletes only the material row. Links in STEXERCISEMATERIAL are not touched here.
      const string deleteByMaterialSql = @"DELETE FROM [Fitness].[STMATERIAL] WHERE material_id = @material_id";

      return aConnection.Execute(deleteByMaterialSql, new AdapterParameters()
        .Add("@material_id", SqlDbType.Int, 4, material_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run UpdateImage query
    /// </summary>
    /// <param name="picture">The picture in a byte stream</param>
    /// <param name="picture_hash">The hash value required for web caching</param>
    /// <param name="id">The ID of the material for which the image should be updated</param>
    public static int UpdateImage(SqlConnection aConnection, byte[] picture, string picture_hash, int id) {
      // The picture and its hash are written together so the cache key always changes along with
      // the image. Passing null for both clears the image.
      const string updateImageSql = @"UPDATE       Fitness.STMATERIAL
SET                picture = @picture, picture_hash = @picture_hash
WHERE        (material_id = @id)";

      // VarBinary with size int.MaxValue declares varbinary(max), so a picture of any size is sent
      // whole.
      return aConnection.Execute(updateImageSql, new AdapterParameters()
        .Add("@picture", SqlDbType.VarBinary, int.MaxValue, picture)
        .Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash)
        .Add("@id", SqlDbType.Int, 4, id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run SelectPicture query
    /// </summary>
    /// <param name="id">The ID of the material</param>
    public static byte[] SelectPicture(SqlConnection aConnection, int id) {
      // An unknown id and a stored NULL picture both come back as null, so a caller cannot tell
      // the two apart.
      const string selectPictureSql = @"SELECT picture FROM fitness.stmaterial where material_id = @id";

      object scalarResult = aConnection.ExecuteScalar(selectPictureSql, new AdapterParameters()
        .Add("@id", SqlDbType.Int, 4, id)
        , null, null, CommandType.Text);
      // A non-null value is cast directly to byte[]. This relies on the picture column being
      // binary.
      return (scalarResult == null || scalarResult == DBNull.Value) ? null : (byte[])scalarResult;
    }
    }
}
