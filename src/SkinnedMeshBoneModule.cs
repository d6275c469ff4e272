/*
 * Reorders a skinned renderer's bones to follow another renderer's bone order by name, so mesh
 * data copied across indexes matching bones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinnedMeshBoneModule
{
  public SkinnedMeshBoneModule()
  {
  }

  public void OrderBones( SkinnedMeshRenderer from, SkinnedMeshRenderer to )
  {
    if( from == null || to == null )
    {
      return;
    }
    if( from.bones.Length > to.bones.Length )
    {
      return;
    }

    var toDic = new Dictionary<string, Transform>();
    foreach( var b in to.bones )
    {
      toDic.Add( b.name, b );
    }

    var newBonesList = new List<Transform>();
    // Example: from [A,B] and to [B,C,A] give [A,B,C], with unmatched target bones placed last;
    // names in to must be unique, since Dictionary.Add throws on a repeat.
    for( int i = 0; i < from.bones.Length; i++ )
    {
      if( toDic.ContainsKey( from.bones[ i ].name ) )
      {
        newBonesList.Add( toDic[ from.bones[ i ].name ] );
        toDic.Remove( from.bones[ i ].name );
      }
    }

    if( toDic.Count > 0 )
    {
      foreach( var remain in toDic )
      {
        newBonesList.Add( remain.Value );
      }
    }
    to.bones = newBonesList.ToArray();
  }
}
