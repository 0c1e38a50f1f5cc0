/*
 * Shifts the camera's view off-centre without rotating it, by replacing its projection matrix
 * every LateUpdate, in edit mode too. The offset is measured in half-frustum units. Disabling the
 * component restores Unity's default projection.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraShift : MonoBehaviour
{
	private Camera m_camera;

	public Vector2 offset = Vector2.zero;

	private void OnEnable()
	{
		m_camera = GetComponent<Camera>();
	}

	private void OnDisable()
	{
		m_camera.ResetProjectionMatrix();
	}

	private void LateUpdate()
	{
		SetPerspectiveOffset(m_camera, offset);
	}

	private static void SetPerspectiveOffset(Camera cam, Vector2 perspectiveOffset)
	{
		// Example: a fov of 60 and an aspect of 2 give a tanHalfFov of about 0.577 and a
		// tanHalfFovX of about 1.155.
		float tanHalfFov = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float tanHalfFovX = tanHalfFov * cam.aspect;
		float nearClipPlane = cam.nearClipPlane;
		float halfHeight = nearClipPlane * tanHalfFov;
		float halfWidth = nearClipPlane * tanHalfFovX;
		// An offset x of 1 makes shiftX equal halfWidth, so left becomes -2·halfWidth and right
		// becomes 0.
		float shiftX = perspectiveOffset.x * halfWidth;
		float shiftY = perspectiveOffset.y * halfHeight;
		float left = -halfWidth - shiftX;
		float right = halfWidth - shiftX;
		float top = halfHeight - shiftY;
		float bottom = -halfHeight - shiftY;
		cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}

	/// <summary>
	/// Builds an OpenGL-style off-centre frustum matrix from the near-plane bounds. Row 3 copies -z
	/// into w for the perspective divide.
	/// </summary>
	private static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
		float x = 2f * near / (right - left);
		float y = 2f * near / (top - bottom);
		float a = (right + left) / (right - left);
		float b = (top + bottom) / (top - bottom);
		float c = -(far + near) / (far - near);
		float d = -(2f * far * near) / (far - near);
		float e = -1f;
		Matrix4x4 result = default(Matrix4x4);
		result[0, 0] = x;
		result[0, 1] = 0f;
		result[0, 2] = a;
		result[0, 3] = 0f;
		result[1, 0] = 0f;
		result[1, 1] = y;
		result[1, 2] = b;
		result[1, 3] = 0f;
		result[2, 0] = 0f;
		result[2, 1] = 0f;
		result[2, 2] = c;
		result[2, 3] = d;
		result[3, 0] = 0f;
		result[3, 1] = 0f;
		result[3, 2] = e;
		result[3, 3] = 0f;
		return result;
	}
}
