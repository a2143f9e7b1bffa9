using UnityEngine;
/// <summary>
/// add whole explotion module
/// </summary>
public static class PPFXRigidbodyExtensions
{
    /// <summary>
    /// add an explotion force based on a Rigidbody's center
    /// </summary>
    /// <param name="body">this</param>
    /// <param name="explosionForce">the force of an explotion</param>
    /// <param name="explosionRadiusCenter">the position of the center of the explotion</param>
    /// <param name="explosionRadius">the radius of the explotion</param>
    public static void AddExplosionForce(this Rigidbody body, float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius)
    {
        // With a zero origin offset the push points straight out from the explosion center.
        AddExplosionForce(body, explosionForce, explosionRadiusCenter, explosionRadius, new Vector3(0, 0, 0));
    }
    /// <summary>
    /// add an explotion force based on a Rigidbody's center
    /// </summary>
    /// <param name="body">this</param>
    /// <param name="explosionForce">the force of an explotion</param>
    /// <param name="explosionRadiusCenter">the position of the center of the explotion</param>
    /// <param name="explosionRadius">the radius of the explotion</param>
    /// <param name="explosionOriginPoint">the position of the beginning of the explotion, for example : rocket, Vector3(0, 0, 20) is the position of the rocket when the explotion happen</param>
    public static void AddExplosionForce(this Rigidbody body, float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius, Vector3 explosionOriginPoint)
    {
        // ForceMode.Force is the default, so the push is spread over the physics step.
        AddExplosionForce(body, explosionForce, explosionRadiusCenter, explosionRadius, explosionOriginPoint, ForceMode.Force);
    }
    /// <summary>
    /// add an explotion force based on a Rigidbody's center
    /// </summary>
    /// <param name="body">this</param>
    /// <param name="explosionForce">the force of an explotion</param>
    /// <param name="explosionRadiusCenter">the position of the center of the explotion</param>
    /// <param name="explosionRadius">the radius of the explotion</param>
    /// <param name="explosionOriginPoint">the position of the beginning of the explotion, for example : rocket, Vector3(0, 0, 20) is the position of the rocket when the explotion happen</param>
    /// <param name="mode">mode for the AddForce</param>
    public static void AddExplosionForce(this Rigidbody body, float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius, Vector3 explosionOriginPoint, ForceMode mode)
    {
        // Only bodies whose position is within the radius are pushed; a body at exactly the radius
        // still counts.
        if (Vector3.Distance(body.transform.position, explosionRadiusCenter) <= explosionRadius)
        {
            // The direction is not normalized, so the push grows with distance: a body 4 units out
            // gets twice the force of one 2 units out. A body sitting on the center plus offset
            // gets no push.
            Vector3 dir = (body.transform.position - (explosionRadiusCenter + explosionOriginPoint));
            // The force is scaled down by 5, so explosionForce 50 applies 10 per unit of distance.
            body.AddForce(dir * (explosionForce / 5), mode);
        }
    }
}
